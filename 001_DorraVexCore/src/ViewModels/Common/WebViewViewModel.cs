using System.Threading.Tasks;
using DorraVex.Core.Commands;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.Resources;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Common
{
    /// <summary>
    /// Shows one web page, such as panoramas or booking and deal conditions, with the options the
    /// caller gave in the navigation args.
    /// </summary>
    public class WebViewViewModel : BasePageModel<WebViewNavigationArgs>
    {
        public WebViewViewModel()
        {
            ShareCommand = new SafeAsyncCommand(ShareLinkAsync);
        }

        public string Url { get; private set; }

        /// <summary>
        /// The scale the page opens at, 1 for its own size.
        /// </summary>
        public float PreZoom { get; private set; }

        public bool CanShareLink { get; private set; }

        /// <summary>
        /// When false, the view keeps the user on the page and does not follow its links.
        /// </summary>
        public bool CanNavigateOtherLinks { get; private set; }

        public bool DontHideToolbar { get; private set; }

        public ISafeAsyncCommand ShareCommand { get; }

        public override void Prepare(WebViewNavigationArgs parameter)
        {
            Title = parameter.Title;
            Subtitle = parameter.Subtitle;
            Url = parameter.Url;
            PreZoom = parameter.PreZoom;
            CanShareLink = parameter.CanShareLink;
            CanNavigateOtherLinks = parameter.CanNavigateOtherLinks;
            DontHideToolbar = parameter.DontHideToolbar;
        }

        /// <summary>
        /// Does nothing unless the caller allowed sharing and there is a link to share.
        /// </summary>
        private async Task ShareLinkAsync()
        {
            if (!CanShareLink || Url.IsNullOrEmpty())
            {
                return;
            }

            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = Url,
                Title = AppStrings.ShareString
            });
        }
    }
}
