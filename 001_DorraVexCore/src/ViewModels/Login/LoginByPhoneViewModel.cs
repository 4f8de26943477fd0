/*
 * Phone login entry screen. The constructor prefills LoginData from the last confirmed number.
 * ReceiveCodeAsync strips LoginData down to digits, requests a code and opens
 * ConfirmPhoneViewModel with those digits. A rejected number shows the server's message and
 * reports an analytics event that includes the number.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.DTO.Authorization;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Login
{
    public class LoginByPhoneViewModel : LoginViewModelBase
    {
        private readonly ILoginManager loginManager;

        public LoginByPhoneViewModel(ILoginManager loginManager)
        {
            this.loginManager = loginManager;

            // The saved value holds digits only, so it is parsed as a long and reformatted,
            // filling from the right. For example, "79991234567" becomes "+7 (999) 123 45 67".
            // With nothing saved, the field starts with the country prefix.
            var phone = Preferences.Get("SavedPhoneNumber", string.Empty);

            if (phone.IsNullOrEmpty())
            {
                LoginData = $"+7 ";
            }
            else
            {
                LoginData = $"{long.Parse(phone):+# (###) ### ## ##}";
            }

            ShowLoginByEmailCommand = new MvxAsyncCommand(ShowLoginByEmailAsync);
        }

        public override string Title => AppStrings.SignInForPartnersString;

        public override string Description => AppStrings.DescriptionForSignInString;

        public IMvxAsyncCommand ShowLoginByEmailCommand { get; }

        private async Task ShowLoginByEmailAsync()
        {
            await NavigateTo<LoginByEmailViewModel>();
        }

        protected override async Task ReceiveCodeAsync()
        {
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_GetPhoneCode");
            // Keeps only the digits, so "+7 (999) 123 45 67" becomes "79991234567", the same form
            // ConfirmPhoneViewModel saves.
            var phone = new string(LoginData.Where(char.IsDigit).ToArray());

            try
            {
                if (await loginManager.ReceiveCodeByPhoneNumberAsync(phone))
                {
                    await NavigateTo<ConfirmPhoneViewModel, string>(phone);
                }
            }
            catch (BadResponceException ex)
            {
                // Only BadResponceException is handled here. The alert shows its message, and the
                // analytics report carries the digits that were sent.
                Dialog.Alert(ex.Message, null, "OK");
                var dict = new System.Collections.Generic.Dictionary<string, string>
                               { { "Phone number", phone } };
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_msg_UserNotFound", dict);
            }
        }
    }
}
