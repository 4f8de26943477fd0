/*
 * WebView client that shows a progress bar while a page loads and decides which links the WebView
 * may follow. Plain http and https links load inside the WebView. tel: and mailto: links open the
 * dialer or a mail app, and anything else is left to the WebView. With canNavigateOtherLinks
 * false, all link navigation is blocked. Visited URLs and page completion are reported through the
 * optional callbacks.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross;
using DorraVex.Core.Interfaces;

namespace DorraVex.Droid.Platform.WebViewClients
{
    public class WebViewClientWithLoader : WebViewClient
    {
        protected ProgressBar _progressBar;

        private readonly Action<string> _reportOpennedUrl;
        private readonly Action _loadFinished;
        /// <summary>
        /// When false, ShouldOverrideUrlLoading cancels every link, so only pages loaded directly
        /// by code are shown.
        /// </summary>
        private readonly bool _canNavigateOtherLinks;

        public WebViewClientWithLoader(
            ProgressBar progressBar,
            Action<string> reportOpennedUrl = null,
            Action loadFinished = null,
            bool canNavigateOtherLinks = true)
        {
            _reportOpennedUrl = reportOpennedUrl;
            _loadFinished = loadFinished;
            _progressBar = progressBar;
            _progressBar.Visibility = ViewStates.Visible;
            _canNavigateOtherLinks = canNavigateOtherLinks;
        }

        public override void DoUpdateVisitedHistory(WebView view, string url, bool isReload)
        {
            _reportOpennedUrl?.Invoke(url);
            base.DoUpdateVisitedHistory(view, url, isReload);
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Returning true cancels the WebView's own load. This check runs before any URL test,
            // so blocked mode also ignores tel: and mailto: links.
            if (!_canNavigateOtherLinks)
            {
                return true;
            }

            // Returning false lets the WebView load the URL itself; a null URL is handed back
            // without inspection.
            if (url == null || url.StartsWith("http://") || url.StartsWith("https://"))
            {
                return false;
            }

            try
            {
                // Contains is used rather than a prefix test, so the scheme is matched anywhere in
                // the URL. NewTask is required because the activity is started from the
                // application context.
                if (url.Contains("tel:"))
                {
                    var uri = Android.Net.Uri.Parse(url);
                    var intent = new Intent(Intent.ActionDial);
                    intent.SetData(uri);
                    intent.SetFlags(ActivityFlags.NewTask);
                    Application.Context.StartActivity(intent);
                    return true;
                }
                else if (url.Contains("mailto:"))
                {
                    var uri = Android.Net.Uri.Parse(url);
                    var intent = new Intent(Intent.ActionSendto);
                    intent.SetData(uri);
                    intent.SetFlags(ActivityFlags.NewTask);
                    Application.Context.StartActivity(intent);
                    return true;
                }
            }
            catch
            {
                // If parsing fails or no app can handle the intent, the URL is left to the
                // WebView.
                return false;
            }
            // Schemes other than tel: and mailto: fall through to the WebView's default handling.
            return false;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // The loader is hidden and loadFinished is invoked on every finished page, not only
            // the first one.
            _progressBar.Visibility = ViewStates.Gone;
            _loadFinished?.Invoke();
        }
    }
}
