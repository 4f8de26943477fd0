/*
 * WebView client for document pages that shows a progress bar from construction until a page
 * finishes. Links to .jpg, .png, .jpeg or .bmp files stay in the WebView and are scaled down once
 * loaded. Every other link is reported and handed to IPlatformAction.OpenUrl outside the WebView.
 * The optional callbacks receive visited URLs and, for each intercepted link, whether it contains
 * "download" and whether it opens externally.
 */
using System;
using Android.Graphics;
using Android.Net;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross;
using DorraVex.Core.Interfaces;

namespace DorraVex.Droid.Platform.WebViewClients
{
    public class WebClientForDocuments : WebViewClient
    {
        private readonly ProgressBar _progressBar;
        private readonly Action<string> _reportOpennedUrl;
        private readonly Action<bool, bool> openFileAction;

        /// <summary>
        /// The progress bar is made visible immediately, so it must not be null.
        /// </summary>
        public WebClientForDocuments(
            ProgressBar progressBar,
            Action<string> reportOpennedUrl = null,
            Action<bool, bool> downloadByUrl = null)
        {
            _reportOpennedUrl = reportOpennedUrl;
            openFileAction = downloadByUrl;
            _progressBar = progressBar;
            _progressBar.Visibility = ViewStates.Visible;
        }

        public override void DoUpdateVisitedHistory(WebView view, string url, bool isReload)
        {
            _reportOpennedUrl?.Invoke(url);
            base.DoUpdateVisitedHistory(view, url, isReload);
        }

        /// <summary>
        /// Both branches return true, so the WebView never follows a link on its own; image links
        /// are loaded explicitly instead.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (url.Contains(".jpg") ||
                url.Contains(".png") ||
                url.Contains(".jpeg") ||
                url.Contains(".bmp"))
            {
                // The first flag is true only when the URL contains "download". The second flag is
                // false because images stay in the WebView.
                openFileAction?.Invoke(openFileAction is not null && url.Contains("download"), false);
                view.LoadUrl(url);
            }
            else
            {
                _reportOpennedUrl?.Invoke(url);
                openFileAction?.Invoke(openFileAction != null && url.Contains("download"), true);
                Mvx.IoCProvider.Resolve<IPlatformAction>().OpenUrl(url);
            }

            return true;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            if (url.Contains(".jpg") ||
                url.Contains(".png") ||
                url.Contains(".jpeg") ||
                url.Contains(".bmp"))
            {
                // Zooms by 0.5 divided by the current scale, aiming for a scale of 0.5; a scale of
                // 2 gives a factor of 0.25.
                view.ZoomBy(0.5f / view.Scale);
            }
            // The bar is hidden after every finished page, image or not.
            _progressBar.Visibility = ViewStates.Gone;
        }
    }
}
