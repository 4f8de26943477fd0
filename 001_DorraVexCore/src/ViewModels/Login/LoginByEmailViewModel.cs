/*
 * Email login entry screen. ReceiveCodeAsync checks connectivity, reports an analytics event, and
 * asks the login manager to send a code to the address in LoginData. On success it opens
 * ConfirmEmailViewModel with that address. Another command switches to phone login.
 */
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.DTO.Authorization;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Login
{
    public class LoginByEmailViewModel : LoginViewModelBase
    {
        private readonly ILoginManager loginManager;

        public LoginByEmailViewModel(ILoginManager loginManager)
        {
            this.loginManager = loginManager;

            LoginByPhoneCommand = new MvxAsyncCommand(LoginByPhoneAsync);
        }

        public override string Title => AppStrings.SignInByEmailString;

        public override string Description => AppStrings.DescriptionSignInByEmailString;

        public IMvxAsyncCommand LoginByPhoneCommand { get; }

        protected override async Task ReceiveCodeAsync()
        {
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_GetEmailCode");

            // LoginData is sent exactly as typed. A false result leaves the user on this screen
            // with no message.
            var isNavigatedToConfirmPhone = await loginManager.ReceiveCodeByEmailAsync(LoginData);

            if (isNavigatedToConfirmPhone)
            {
                // The same string goes to the confirm screen's Prepare, so it is reused for
                // confirmation and resend.
                await NavigateTo<ConfirmEmailViewModel, string>(LoginData);
            }
        }

        private async Task LoginByPhoneAsync()
        {
            await NavigateTo<LoginByPhoneViewModel>();
        }
    }
}
