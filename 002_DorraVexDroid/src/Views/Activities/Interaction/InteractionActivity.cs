/*
 * Fragment that renders the view model's Text as HTML in a WebView. DoOnViewCreated finds the
 * WebView and turns on built-in zoom. DoBind then binds the HTML property by name to Text, so each
 * change to Text reloads the page content.
 */
using System.Text;
using Android.OS;
using Android.Views;
using Android.Webkit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Activities.Interaction
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    public class InteractionActivity : BaseFragmentTitled<InteractionViewModel>
    {
        private WebView _webView;

        public InteractionActivity() : base(Resource.Layout.fragment_interaction)
        {
        }

        /// <summary>
        /// Write-only binding target that uses _webView, so it must not be set before
        /// DoOnViewCreated has run.
        /// </summary>
        public string HTML
        {
            set
            {
                // The markup is passed as base64 of its UTF-8 bytes. Characters such as '#' or
                // '%', and non-ASCII text, then reach the WebView unchanged instead of being read
                // as URL syntax.
                var encoded = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
                _webView.LoadData(encoded, "text/html; charset=utf-8", "base64");
            }
        }

        protected override void DoOnViewCreated(View view, Bundle? savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _webView = view.FindViewById<WebView>(Resource.Id.web_view);
            _webView.Settings.BuiltInZoomControls = true;
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<InteractionActivity, InteractionViewModel>();
            set.Bind(this).For("HTML").To(vm => vm.Text);
            set.Apply();
        }
    }
}
