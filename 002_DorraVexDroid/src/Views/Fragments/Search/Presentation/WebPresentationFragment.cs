/*
 * Shows a presentation page in a WebView with JavaScript enabled. A loader-aware web client
 * receives the layout's progress bar. DoOnViewCreated must create the WebView first, because the
 * bound PresentationUrl setter loads into that field. DoBind then feeds the view model's
 * LongPresentationUrl into that setter. The presenter can open the fragment in any of five
 * main-screen containers.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using DorraVex.Droid.Platform.WebViewClients;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Search.Presentation
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.basket_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(BasketFragment))]
    public class WebPresentationFragment : BaseFragmentTitled<WebPresentationViewModel>
    {
        private WebView _webView;

        /// <summary>
        /// This property is write-only and exists as a binding target. A null or empty URL is
        /// ignored, so the page already loaded stays on screen. Any other value starts a new load.
        /// </summary>
        public string PresentationUrl
        {
            set
            {
                if (value.IsNullOrEmpty())
                    return;
                
                _webView.LoadUrl(value);
            }
        }
        
        public WebPresentationFragment() : base(Resource.Layout.fragment_web_presentation)
        {
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {	
            base.DoOnViewCreated(view, savedInstanceState);
            _webView = view.FindViewById<WebView>(Resource.Id.web_view);
            // JavaScript is switched on before the URL binding delivers a value, so the first page
            // loads with scripts enabled.
            _webView.Settings.JavaScriptEnabled = true;
            var progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            // The progress bar is handed to the client, and the client decides when the bar is
            // shown during page loads.
            _webView.SetWebViewClient(new WebViewClientWithLoader(progressBar));
        }

        protected override void DoBind()
        {
            base.DoBind();
            
            using var set = CreateBindingSet();
            // The binding targets this fragment's own property by name, so each new
            // LongPresentationUrl triggers a fresh load.
            set.Bind().For(nameof(PresentationUrl)).To(vm => vm.LongPresentationUrl);
        }
    }
}
