/*
 * Landscape, full-screen activity that loads the view model's Url into a WebView. DoOnCreate sets
 * up the WebView with JavaScript and an in-app WebViewClient, finds the subtitle and divider, and
 * hides the status bar. DoBind then binds Url by name. Rotation is handled in
 * OnConfigurationChanged without recreating the activity, and there the subtitle and divider are
 * recolored for the new orientation.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Object
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Landscape,
        Theme = "@style/WebCamerasTheme",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ObjectWebCamerasActivity : BaseActivityTitled<WebCamerasViewModel>
    {
        private WebView _webView;
        private TextView _subtitle;
        private View _dividingLine;

        public ObjectWebCamerasActivity() : base(Resource.Layout.activity_object_web_cameras)
        {
        }

        /// <summary>
        /// Binding target only. It loads each new value, so _webView must already exist, which
        /// DoOnCreate provides.
        /// </summary>
        public string Url
        {
            set => _webView.LoadUrl(value);
        }

        protected override void DoOnCreate(Bundle? bundle)
        {
            base.DoOnCreate(bundle);

            _webView = FindViewById<WebView>(Resource.Id.webview);
            var webSettings = _webView.Settings;
            // A plain WebViewClient keeps navigation inside this WebView instead of handing links
            // to another app.
            _webView.SetWebViewClient(new WebViewClient());
            webSettings.JavaScriptEnabled = true;

            _subtitle = FindViewById<TextView>(Resource.Id.subtitle);
            _dividingLine = FindViewById(Resource.Id.dividing_line);

            // The status bar is hidden, and a swipe shows it again only briefly.
            var windowInsetsController = new WindowInsetsControllerCompat(Window, Window.DecorView)
            {
                SystemBarsBehavior = WindowInsetsControllerCompat.BehaviorShowTransientBarsBySwipe
            };
            windowInsetsController.Hide(WindowInsetsCompat.Type.StatusBars());
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<ObjectWebCamerasActivity, WebCamerasViewModel>();
            set.Bind(this).For("Url").To(vm => vm.Url);
            set.Apply();
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // Portrait uses opaque grey tones. Any other orientation uses a white subtitle and a
            // divider with an alpha of 20 out of 255, which leaves it almost transparent.
            if (newConfig.Orientation == Orientation.Portrait)
            {
                _dividingLine.SetBackgroundColor(Color.Rgb(66, 72, 79));
                _subtitle.SetTextColor(Color.Rgb(147, 152, 156));
            }
            else
            {
                _dividingLine.SetBackgroundColor(new Color(216, 222, 229, 20));
                _subtitle.SetTextColor(Color.White);
            }
        }
    }
}
