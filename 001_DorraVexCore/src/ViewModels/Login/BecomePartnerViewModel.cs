/*
 * Loads and shows a partner sign-up page. On Initialize it checks connectivity, asks the login
 * manager for the page data, and publishes a title, an image link and a fixed URL for the view to
 * bind to. A command returns to the login page.
 */
using System.Threading.Tasks;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Login
{
    public class BecomePartnerViewModel : BasePageModel
    {
        private readonly ILoginManager _loginManager;
        private string _html;
        private string _textTitle;
        private string _imageLink;

        public ISafeAsyncCommand NavigateToLoginCommand { get; }

        public override string Title => "Стать нашим партнером";

        public BecomePartnerViewModel(ILoginManager loginManager)
        {
            _loginManager = loginManager;

            NavigateToLoginCommand = new SafeAsyncCommand(NavigateToLogin);
        }

        /// <summary>
        /// Url is stored in the _html field. It is filled only by LoadData, from a constant and not
        /// from the server response.
        /// </summary>
        public string Url
        {
            get => _html;
            set => SetProperty(ref _html, value);
        }

        public string TextTitle
        {
            get => _textTitle;
            set => SetProperty(ref _textTitle, value);
        }

        public string ImageLink
        {
            get => _imageLink;
            set => SetProperty(ref _imageLink, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadData();
        }

        /// <summary>
        /// Loading is set before the connectivity check so the view shows progress at once. With no
        /// connection it is cleared before the alert, and the method returns without calling the
        /// login manager.
        /// </summary>
        public async Task LoadData()
        {
            Loading = true;

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Loading = false;
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            var response = await _loginManager.GetBecomePartnerLinkAsync();
            // The URL does not depend on the response, so it is set even when the call returns
            // null.
            Url = "https://partners.example/agency/";
            // Title and image are read with null-conditionals, so a null response leaves them null
            // and Loading is still reset.
            TextTitle = response?.Title;
            ImageLink = response?.Image;
                
            Loading = false;
        }

        private async Task NavigateToLogin()
        {
            await NavigationService.Navigate<LoginViewModel>();
        }
    }
}
