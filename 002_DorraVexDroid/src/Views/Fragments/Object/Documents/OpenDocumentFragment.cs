   /*
    * Shows a single document either as a zoomable image or in a WebView, choosing when the bound
    * Url arrives, based on the view model's IsImage and CanOpenFile flags. DoOnViewCreated enables
    * MainActivity's orientation listener and caches the toolbar, web and image views that the Url
    * setter, UpdateView and the pinch handler later use; DoOnDestroyView resets orientation to
    * portrait. UpdateView restyles the toolbar and the image's top margin for portrait or
    * landscape, both on resume and on each configuration change. The progress bar is hidden by the
    * Glide listener, by the web view client it is passed to, or at once when the file cannot be
    * opened.
    */
   using System;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using DorraVex.Droid.Listeners;
using DorraVex.Droid.Platform.Listeners;
using DorraVex.Droid.Platform.WebViewClients;
using DorraVex.Droid.Views.Activities;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Activities.Object;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace DorraVex.Droid.Views.Fragments.Object.Documents
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.basket_content_frame, true, fragmentHostViewType: typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, fragmentHostViewType: typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
    public class OpenDocumentFragment : BaseFragmentTitled<OpenDocumentViewModel>
    {
        /// <summary>
        /// Hides the progress bar whether the image loads or fails. Returning false leaves Glide to
        /// finish normally, putting the image or error state into the target.
        /// </summary>
        private class RequestListener : Java.Lang.Object, IRequestListener
        {
            private readonly ProgressBar _progressBar;

            public RequestListener(ProgressBar progressBar)
            {
                _progressBar = progressBar;
            }

            public bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, bool p3)
            {
                _progressBar.Visibility = ViewStates.Gone;
                return false;
            }

            public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
            {
                _progressBar.Visibility = ViewStates.Gone;
                return false;
            }
        }

        public OpenDocumentFragment() : base(Resource.Layout.fragment_open_document)
        {
        }

        private WebView _webView;
        private ProgressBar _progressBar;
        private ImageViews.Photo.PhotoViewAttacher photoViewAttacher;
        private ImageViews.Photo.PhotoView imageView;
        /// <summary>
        /// Pinch-zoom state: the detector feeds OnViewScaled, which multiplies currentScale and
        /// applies it through matrix, so scale accumulates across gestures within [0.1, MaxScale].
        /// </summary>
        private ScaleGestureDetector scaleGestureDetector;
        private Matrix matrix = new Matrix();
        private float currentScale = 1f;
        private View _viewSpacer;
        private LinearLayout _toolbar_layout;
        private TextView _text_title;
        private TextView _text_subtitle;
        private ImageButton _share_button;
        private View _view_tint;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private const float MaxScale = 7f;
        /// <summary>
        /// Backing field for the Title override, kept even when the toolbar is not updated.
        /// </summary>
        private string _title;

        /// <summary>
        /// Write-only and set by the binding in DoBind. When the value arrives, imageView, _webView
        /// and _progressBar must already be found, and the view model's IsImage and CanOpenFile
        /// must already be set.
        /// </summary>
        public string Url
        {
            set
            {
                if (ViewModel.IsImage)
                {
                    // The attacher is created and updated straight away, while the Glide load
                    // itself is queued to the main thread and finishes later.
                    photoViewAttacher = new ImageViews.Photo.PhotoViewAttacher(imageView);

                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Glide.With(imageView.Context).Load(value).Apply(new RequestOptions().FitCenter()).AddListener(new RequestListener(_progressBar)).Into(imageView);
                    });

                    photoViewAttacher.Update();
                }
                else
                {
                    imageView.Visibility = ViewStates.Gone;

                    if (ViewModel.CanOpenFile)
                    {
                        _webView.LoadUrl(value);
                    }
                    else
                    {
                        // Nothing is loaded when the file cannot be opened, so without this the
                        // spinner would never stop.
                        _progressBar.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        public override string Title
        {
            get => _title;
            set
            {
                _title = value;

                // The base class's Toolbar gets the title only when the view model has no
                // subtitle; the getter returns the stored value either way.
                if (Toolbar != null && ViewModel.HasSubtitle is false)
                {
                    Toolbar.Title = value;
                }
            }
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            // Enabled before base setup; when the host is not MainActivity, this step is skipped.
            if ((Context is MainActivity) == true)
            {
                ((Context as MainActivity)).OrientationEventListener.Enable();
            }

            base.DoOnViewCreated(view, savedInstanceState);

            _share_button = view.FindViewById<ImageButton>(Resource.Id.open_document_share_button);
            _text_title = view.FindViewById<TextView>(Resource.Id.fragment_open_document_toolbar_title);
            _text_subtitle = view.FindViewById<TextView>(Resource.Id.fragment_open_document_toolbar_subtitle);
            _view_tint = view.FindViewById<View>(Resource.Id.toolbar_tint);
            _toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.fragment_object_toolbar);

            _webView = view.FindViewById<WebView>(Resource.Id.fragment_web_view_web);
            _webView.Settings.SetSupportZoom(true);
            _webView.Settings.BuiltInZoomControls = true;
            _webView.Settings.JavaScriptEnabled = true;
            // SetInitialScale takes a percentage, so pages open at 380%.
            _webView.SetInitialScale(380);
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            // The client gets the progress bar and is told not to follow other links.
            _webView.SetWebViewClient(new WebViewClientWithLoader(_progressBar, canNavigateOtherLinks: false));

            imageView = view.FindViewById<ImageViews.Photo.PhotoView>(Resource.Id.photoview);
            // Every touch on the image goes to the scale detector and is consumed.
            imageView.SetOnTouchListener(new ViewOnTouchListener(OnImageViewTouched));
            scaleGestureDetector = new ScaleGestureDetector(view.Context, new ScaleListener(OnViewScaled));

            _toolbar_layout = view.FindViewById<LinearLayout>(Resource.Id.fragment_toolbar_layout);
            // Moves the toolbar row above its overlapping siblings in drawing order.
            _toolbar_layout.BringToFront();
            _viewSpacer = view.FindViewById<View>(Resource.Id.app_bar_spacer);

            _toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.fragment_object_toolbar);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Landscape here means any requested orientation other than Portrait, so an
            // unspecified or sensor-driven orientation gets the landscape styling.
            UpdateView(!((Context as MainActivity).RequestedOrientation == Android.Content.PM.ScreenOrientation.Portrait));
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // Only the new configuration's orientation matters; portrait, square and undefined
            // values all get the portrait styling.
            if (newConfig != null)
            {
                UpdateView(newConfig.Orientation == Android.Content.Res.Orientation.Landscape);
            }
        }

        private void UpdateView(bool landscape)
        {
            // Non-image documents only hide the image view; the toolbar keeps its current colours.
            if (ViewModel.IsImage is false)
            {
                imageView.Visibility = ViewStates.Gone;
                return;
            }

            if (landscape is true)
            {
                // Landscape: the image loses its margins, the spacer goes, the tint shows, and
                // toolbar text and icons take the light colours.
                var layoutParams = (AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams)imageView.LayoutParameters;
                layoutParams.SetMargins(0, 0, 0, 0);
                imageView.LayoutParameters = layoutParams;

                _viewSpacer.Visibility = ViewStates.Gone;
                _view_tint.Visibility = ViewStates.Visible;
                _text_title.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.white_gray_F1F4F8)));
                _text_subtitle.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.main_gray_7E8791)));
                _share_button.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.white_gray_F1F4F8)));
                _toolbar.NavigationIcon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.white_gray_F1F4F8)), PorterDuff.Mode.Dst);
            }
            else
            {
                // Portrait: a 150 px top margin (layout params take pixels), a visible spacer, no
                // tint, and dark toolbar text and icons.
                var layoutParams = (AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams)imageView.LayoutParameters;
                layoutParams.SetMargins(0, 150, 0, 0);
                imageView.LayoutParameters = layoutParams;

                _viewSpacer.Visibility = ViewStates.Visible;
                _view_tint.Visibility = ViewStates.Gone;
                _text_title.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.main_gray_E3366)));
                _text_subtitle.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.secondary_gray)));
                _share_button.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.main_gray_E3366)));
                _toolbar.NavigationIcon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.main_gray_E3366)), PorterDuff.Mode.Dst);
            }
        }

        /// <summary>
        /// Sets the activity back to portrait before the base teardown, pairing with the enable in
        /// DoOnViewCreated.
        /// </summary>
        protected override void DoOnDestroyView()
        {
            if ((Context is MainActivity) == true)
            {
                ((Context as MainActivity)).OrientationEventListener.ResetOrientation(Android.Content.PM.ScreenOrientation.Portrait);
            }

            base.DoOnDestroyView();
        }

        private void OnViewScaled(ScaleGestureDetector detector)
        {
            // Scale builds on previous gestures and is clamped to [0.1, 7]. For example, at 6 a
            // pinch factor of 1.5 gives 9, which is stored as 7.
            currentScale *= detector.ScaleFactor;
            currentScale = Math.Max(0.1f, Math.Min(currentScale, OpenDocumentFragment.MaxScale));
            matrix.SetScale(currentScale, currentScale);
            imageView.ImageMatrix = matrix;
        }

        private bool OnImageViewTouched(View view, MotionEvent motionEvent)
        {
            scaleGestureDetector.OnTouchEvent(motionEvent);
            // Returning true consumes the event, so the image view's own touch handling does not
            // run.
            return true;
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<OpenDocumentFragment, OpenDocumentViewModel>();

            // Bound by name because Url has no getter; setting it starts the image or web load.
            set.Bind(this).For(nameof(Url)).To(vm => vm.Url);

            set.Apply();
        }
    }
}
