/*
 * Shows a building presentation document inside a WebView for MainViewModel, in the content frame
 * of any of five hosts. DoOnViewCreated configures the WebView and attaches a client that retries
 * blank pages and clears the view model's Loading flag when a page finishes. DoBind raises Loading
 * and binds PresentationUrl, whose setter starts the load. The WebView must therefore exist before
 * the binding delivers a URL.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using DorraVex.Droid.Platform.WebViewClients;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Search.Presentation;

[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.basket_content_frame,
    true,
    fragmentHostViewType: typeof(Activities.Cabinet.BasketFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(HomeFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(SideMenuFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.cabinet_content_frame,
    true,
    fragmentHostViewType: typeof(Interaction.CabinetFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.mortgage_content_frame,
    true,
    fragmentHostViewType: typeof(MortgageSection.MortgageMainFragment))]
public class BuildingPresentationFragment : BaseFragmentTitled<BuildingPresentationViewModel>
{
    #region Properties

    /// <summary>
    /// This is a write-only binding target. A null or empty URL is ignored and leaves the current
    /// page in place.
    /// </summary>
    public string PresentationUrl
    {
        set
        {
            if (value.IsNullOrEmpty())
            {
                return;
            }

            // The document is shown through the Google Docs viewer, with the URL appended
            // percent-encoded.
            _webView.LoadUrl("https://docs.google.com/gview?embedded=true&url=" + Uri.EscapeDataString(value));
        }
    }

    #endregion

    #region Fields

    private WebView _webView;

    #endregion

    #region Constructors

    public BuildingPresentationFragment() : base(Resource.Layout.fragment_presentation_building)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);
        _webView = view.FindViewById<WebView>(Resource.Id.webView);
        var settings = _webView.Settings;
        // The settings are applied before any URL is loaded, because the first load happens only
        // once binding runs.
        settings.JavaScriptEnabled = true;
        settings.AllowContentAccess = true;
        settings.DomStorageEnabled = true;
        var progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
        _webView.SetWebViewClient(new ReloadIfEmptyWebViewClient(progressBar, loadFinished: OnPageLoaded));
    }

    /// <summary>
    /// The client calls this when a page finishes. The null check skips the update when no view
    /// model is attached.
    /// </summary>
    private void OnPageLoaded()
    {
        if (ViewModel != null)
        {
            ViewModel.Loading = false;
        }
    }

    protected override void DoBind()
    {
        // Loading is raised before the URL binding runs, so it is already true when the first page
        // load starts.
        ViewModel.Loading = true;

        // Disposing the set at the end of the method applies the binding.
        using var set = CreateBindingSet();
        set.Bind().For(nameof(PresentationUrl)).To(vm => vm.PresentationUrl);
    }

    #endregion


    /// <summary>
    /// A WebView client that reloads a page which finished with an empty title or zero content
    /// height, up to MaxReloadCount times.
    /// </summary>
    private class ReloadIfEmptyWebViewClient : WebViewClientWithLoader
    {
        private const int MaxReloadCount = 5;

        /// <summary>
        /// Counts reloads over the client's whole lifetime and is never reset. Across all pages
        /// this client loads, at most five reloads happen; a sixth blank result is left as it is.
        /// </summary>
        private int _reloadCount;

        public ReloadIfEmptyWebViewClient(ProgressBar progressBar, Action<string> reportOpennedUrl = null,
            Action loadFinished = null, bool canNavigateOtherLinks = true)
            : base(progressBar, reportOpennedUrl, loadFinished, canNavigateOtherLinks)
        {
        }


        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            var needsReload = view.Title.IsNullOrEmpty() || view.ContentHeight == 0;
            if (needsReload && _reloadCount < MaxReloadCount)
            {
                _reloadCount++;
                view.Reload();
            }
        }
    }
}
