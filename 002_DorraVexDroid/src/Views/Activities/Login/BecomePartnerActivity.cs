using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Droid.Platform.WebViewClients;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Login
{
    /// <summary>
    /// The "become a partner" page opened from the sign-in. Its title, picture and the way on to
    /// the sign-in are bound in the layout; the page's address is loaded into the web view here,
    /// as the presentation screens load theirs.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class BecomePartnerActivity : BaseActivity<BecomePartnerViewModel>
    {
        private WebView _webView;

        public BecomePartnerActivity() : base(Resource.Layout.activity_become_partner)
        {
        }

        /// <summary>
        /// Write-only target bound to the view model's Url; the address stays null until the
        /// page data has loaded, so null or empty values are ignored.
        /// </summary>
        public string Url
        {
            set
            {
                if (value.IsNullOrEmpty())
                    return;

                _webView.LoadUrl(value);
            }
        }

        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            _webView = FindViewById<WebView>(Resource.Id.web_view);
            _webView.Settings.JavaScriptEnabled = true;
            _webView.SetWebViewClient(new WebViewClientWithLoader(FindViewById<ProgressBar>(Resource.Id.progress_bar)));
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<BecomePartnerActivity, BecomePartnerViewModel>();
            set.Bind(this).For(nameof(Url)).To(vm => vm.Url);
            set.Apply();
        }
    }
}
