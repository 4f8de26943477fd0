/*
 * Shows a horizontally paged photo gallery with close and share buttons, and restyles the screen
 * for portrait or landscape. The list's items, the button clicks and the selected index are bound
 * to the view model. The starting index is read once to scroll the list, and after that scrolling
 * writes the fully visible photo's position back. Because the activity declares that it handles
 * orientation and size changes itself, rotation goes through OnConfigurationChanged and UpdateView
 * instead of recreating the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using DorraVex.Core.ViewModels.Photos;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Listeners;
using DorraVex.Droid.Utils;
using DorraVex.Droid.Views.Activities.Abstractions;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Views.Activities.Photos
{
    [Activity(ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme",
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PhotoDetailsActivity : BaseActivity<PhotoDetailsViewModel>
    {
        private global::Android.Widget.ImageView closeImageView;
        private global::Android.Widget.ImageView shareImageView;
        private CustomRecyclerView recyclerView;
        private LinearLayoutManager layoutManager;

        private global::Android.Views.View viewSpacer;
        private TextView _text_title;
        private TextView _text_subtitle;
        private global::Android.Views.View _view_tint;
        /// <summary>
        /// Created in OnCreate and cleared in DoOnDestroy, which is why Disable is called through a
        /// null-conditional.
        /// </summary>
        private ManualOrientationEventListener orientationListener;

        public PhotoDetailsActivity() : base(Resource.Layout.activity_gallery) { }

        /// <summary>
        /// This property is write-only and serves only as a one-time binding target. Posting puts
        /// the scroll on the view's message queue, so it runs after the current work, such as
        /// laying out the newly bound items.
        /// </summary>
        public int SelectedIndex
        {
            set
            {
                this.recyclerView.Post(() =>
                {
                    this.recyclerView.ScrollToPosition(value);
                });
            }
        }

        protected override void DoOnCreate(global::Android.OS.Bundle bundle)
        {
            base.DoOnCreate(bundle);

            this.closeImageView = FindViewById<global::Android.Widget.ImageView>(Resource.Id.imageview_close);
            this.shareImageView = FindViewById<global::Android.Widget.ImageView>(Resource.Id.imageview_share);
            this.recyclerView = FindViewById<CustomRecyclerView>(Resource.Id.recyclerview);

            this.viewSpacer = FindViewById(Resource.Id.viewSpacer);
            this._text_title = FindViewById<TextView>(Resource.Id.text_title);
            this._text_subtitle = FindViewById<TextView>(Resource.Id.text_subtitle);
            this._view_tint = FindViewById(Resource.Id.view_tint);

            this.recyclerView.Adapter = new RecycleViewBindableAdapter(this.BindingContext);
            this.layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false);
            this.recyclerView.SetLayoutManager(this.layoutManager);
            // Every scroll event calls OnRecyclerViewScrolled, which reports the page that is
            // fully on screen to the view model.
            this.recyclerView.AddOnScrollListener(new RecyclerViewOnScrollChangedListener(OnRecyclerViewScrolled));

            var snapHelper = new PagerSnapHelper();
            snapHelper.AttachToRecyclerView(this.recyclerView);

            this.recyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<PhotoDetailsItemViewModel, PhotoDetailsViewHolder>(Resource.Layout.item_photo_details);

        }

        /// <summary>
        /// The listener is created and enabled before base.OnCreate, so it already exists when the
        /// base class runs its creation steps.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            /*Auto rotation logic incase screen has been locked*/
            this.orientationListener = new ManualOrientationEventListener(this);
            this.orientationListener.Enable();

            base.OnCreate(bundle);
        }

        protected override void DoOnDestroy()
        {
            this.orientationListener?.Disable();
            this.orientationListener = null;
            base.DoOnDestroy();
        }

        /// <summary>
        /// Any requested orientation other than Portrait gets the landscape styling, including an
        /// unspecified one. The styling is applied again each time the screen comes back into view.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            UpdateView(RequestedOrientation != ScreenOrientation.Portrait);
        }

        /// <summary>
        /// Because ConfigurationChanges lists Orientation and ScreenSize, a rotation calls this
        /// method instead of rebuilding the activity, so the layout has to be restyled here.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if(newConfig is null) { return; }
            UpdateView(newConfig.Orientation == Orientation.Landscape);
        }

        /// <summary>
        /// In landscape, the spacer and the list's top margin are removed so the photos fill the
        /// screen, the tint is shown, and the title and icons turn white. Portrait reverses each of
        /// these changes.
        /// </summary>
        void UpdateView(bool landscape)
        {
            if (landscape)
            {
                viewSpacer.Visibility = ViewStates.Gone;
                // The cast requires the list's parent to be a ConstraintLayout. Reassigning
                // LayoutParameters makes the view lay out again with the new margins.
                var param = (ConstraintLayout.LayoutParams)this.recyclerView.LayoutParameters;
                param.SetMargins(0, 0, 0, 0);
                this.recyclerView.LayoutParameters = param;

                this._view_tint.Visibility = ViewStates.Visible;
                this._text_title.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.color_white)));
                this._text_subtitle.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.color_dark_2)));
                this.closeImageView.SetColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.color_white)));
                this.shareImageView.SetColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.color_white)));
            }
            else
            {
                viewSpacer.Visibility = ViewStates.Visible;
                var param = (ConstraintLayout.LayoutParams)this.recyclerView.LayoutParameters;
                // SetMargins takes pixels, so this top margin of 150 does not scale with screen
                // density.
                param.SetMargins(0, 150, 0, 0);
                this.recyclerView.LayoutParameters = param;

                this._view_tint.Visibility = ViewStates.Gone;
                this._text_title.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.color_dark)));
                this._text_subtitle.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.color_grey_2)));
                this.closeImageView.SetColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.color_dark)));
                this.shareImageView.SetColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.color_dark)));
            }
        }

        void OnRecyclerViewScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            // During a swipe no item may be fully visible, and the call then returns -1; the check
            // skips that value so the previous index is kept. For example, settling on the third
            // photo sets SelectedIndex to 2.
            var currentIndex = this.layoutManager.FindLastCompletelyVisibleItemPosition();
            if (currentIndex >= 0)
                ViewModel.SelectedIndex = currentIndex;
        }

        protected override void DoBind()
        {
            base.DoBind();
            var bindingSet = this.CreateBindingSet<PhotoDetailsActivity, PhotoDetailsViewModel>();

            bindingSet.Bind(this.recyclerView).For(v => v.ItemsSource).To(vm => vm.Items);
            bindingSet.Bind(this.closeImageView).For(v => v.BindClick()).To(vm => vm.CloseCommand);
            bindingSet.Bind(this.shareImageView).For(v => v.BindClick()).To(vm => vm.ShareCommand);
            // OneTime reads the view model's index only once, when Apply runs, to scroll to the
            // starting photo. Later updates flow only from the view to the view model, through
            // OnRecyclerViewScrolled.
            bindingSet.Bind(this).For(nameof(SelectedIndex)).To(vm => vm.SelectedIndex).OneTime();

            bindingSet.Apply();
        }

    }
}
