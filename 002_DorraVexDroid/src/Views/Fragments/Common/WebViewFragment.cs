using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Common;
using DorraVex.Droid.Platform.WebViewClients;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Common
{
    /// <summary>
    /// One web page (panoramas, booking and deal conditions, a deal's documents) opened inside
    /// whichever tab asked for it. The page is loaded here, as the presentation screens load
    /// theirs, with the scale and link rule its caller gave; the subtitle and the share button are
    /// bound in the layout.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_basket_container, true, typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_home_container, true, typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_menu_container, true, typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_user_container, true, typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_mortgage_container, true, typeof(MortgageMainFragment))]
    public class WebViewFragment : BaseFragmentTitled<WebViewViewModel>
    {
        private WebView _webView;

        public WebViewFragment() : base(Resource.Layout.fragment_web_view)
        {
            HasSubtitleTextView = true;
        }

        /// <summary>
        /// Write-only target bound to the view model's Url; null or empty values are ignored.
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

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _webView = view.FindViewById<WebView>(Resource.Id.web_view);
            _webView.Settings.JavaScriptEnabled = true;
            // PreZoom is a scale (1 for the page's own size) and the initial scale a percentage.
            _webView.SetInitialScale((int)(ViewModel.PreZoom * 100));
            _webView.SetWebViewClient(new WebViewClientWithLoader(
                view.FindViewById<ProgressBar>(Resource.Id.progress_bar),
                canNavigateOtherLinks: ViewModel.CanNavigateOtherLinks));
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<WebViewFragment, WebViewViewModel>();
            set.Bind(this).For(nameof(Url)).To(vm => vm.Url);
            set.Apply();
        }
    }
}
