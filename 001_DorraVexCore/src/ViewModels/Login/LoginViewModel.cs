/*
 * Login screen state where the user types a phone number or e-mail and asks for a confirmation
 * code. The constructor fills LoginData from a saved phone number, or with a "+7 " prefix when
 * none is saved. Each change to LoginData re-evaluates CanReceiveCode, which enables or disables
 * ReceiveCodeCommand. When that command runs, it checks connectivity and asks the login manager to
 * send a code by phone or by e-mail. On success it navigates to the matching confirmation page
 * with the digits or the address. The other commands report an analytics event and then navigate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.MortgageCalculator;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Login
{
    public class LoginViewModel : BasePageModel
    {
        private readonly ILoginManager loginManager;

        public LoginViewModel(ILoginManager loginManager)
        {
            this.loginManager = loginManager;

            // The command must exist before LoginData is first assigned below, because the
            // LoginData setter raises its can-execute change.
            ReceiveCodeCommand = new SafeAsyncCommand(async () => await ReceiveCodeAsync(),
                () => CanReceiveCode);
            SkipCommand = new MvxAsyncCommand(Skip);
            BecomePartnerCommand = new MvvmCross.Commands.MvxAsyncCommand(BecomePartner);
            TrialCommand = new MvvmCross.Commands.MvxAsyncCommand(GoToTrial);
            // Phone mode is set before LoginData so the first CanReceiveCode evaluation uses the
            // phone rules and Description reads as the phone label.
            IsLoginByPhone = true;
            var phone = Preferences.Get("SavedPhoneNumber", string.Empty);

            if (phone.IsNullOrEmpty())
            {
                LoginData = $"+7 ";
            }
            else
            {
                // The saved value must parse as a long. Each # takes one digit from the right, so
                // "79161234567" becomes "+7 (916) 123 45 67".
                LoginData = string.Format("{0:+# (###) ### ## ##}", long.Parse(phone));
            }

        }

        public IMvxAsyncCommand SkipCommand { get; }
        public IMvxCommand TrialCommand { get; }

        public IMvxAsyncCommand BecomePartnerCommand { get; }

        public ISafeAsyncCommand ReceiveCodeCommand { get; }

        /// <summary>
        /// Label for the input field. It follows IsLoginByPhone, whose setter raises this
        /// property's change.
        /// </summary>
        public string Description => IsLoginByPhone ? AppStrings.PhoneString : "E-mail";

        string _loginData;

        private async Task Skip()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_SkipLogin");
            // Navigation happens only when no token is stored. With a token, the command just
            // reports the event.
            if (string.IsNullOrEmpty(AppSettings.Token))
            {
                await NavigateTo<MortgageCalculatorViewModel>();
            }
        }

        public string LoginData
        {
            get => _loginData;
            set
            {
                // After storing the value, the setter notifies bindings of CanReceiveCode and
                // refreshes the command, so the button follows every keystroke.
                SetProperty(ref _loginData, value);
                RaisePropertyChanged(() => CanReceiveCode);
                ReceiveCodeCommand?.RaiseCanExecuteChanged();
            }
        }

        public bool ShowClearButton => LoginData.IsNotNullNorEmpty();

        /// <summary>
        /// In e-mail mode any non-blank text is enough. In phone mode the bare prefixes "+", "+7"
        /// and "+7 " are rejected, so "+7 " gives false and "+7 9" gives true.
        /// </summary>
        public bool CanReceiveCode => (!string.IsNullOrWhiteSpace(LoginData) && !IsLoginByPhone) ||
                                       (IsLoginByPhone &&
                                        !string.IsNullOrWhiteSpace(LoginData) &&
                                        LoginData != "+" &&
                                        LoginData != "+7" &&
                                        LoginData != "+7 ");

        bool _isLoginByPhone;

        public bool IsLoginByPhone
        {
            get => _isLoginByPhone;
            set
            {
                SetProperty(ref _isLoginByPhone, value);
                RaisePropertyChanged(() => Description);
            }
        }

        private async Task ReceiveCodeAsync()
        {
            // Without a connection the user sees an alert, and no analytics event or request is
            // sent.
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            if (IsLoginByPhone)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_GetPhoneCode");
                // Formatting is stripped to digits only, so "+7 (916) 123 45 67" is sent as
                // "79161234567".
                var phone = new string(LoginData.Where(char.IsDigit).ToArray());
                try
                {
                    // The page navigates only when the manager returns true. A false result leaves
                    // the user on this page with no message.
                    if (await loginManager.ReceiveCodeByPhoneNumberAsync(phone))
                    {
                        await NavigateTo<ConfirmPhoneViewModel, string>(phone);
                    }
                }
                catch (BadResponceException ce)
                {
                    // A BadResponceException shows its message and reports a user-not-found event
                    // carrying the digits that were sent.
                    Dialog.Alert(ce.Message, null, "OK");
                    var d = new Dictionary<string, string>
                    {
                        { "Phone number", phone },
                    };
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_msg_UserNotFound", d);
                }
            }
            else
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_GetEmailCode");
                if (await loginManager.ReceiveCodeByEmailAsync(LoginData))
                {
                    // The confirmation page receives the address exactly as typed, untrimmed.
                    await NavigateTo<ConfirmEmailViewModel, string>(LoginData);
                }
            }
        }

        private async Task BecomePartner()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_BePartner");
            await NavigateTo<BecomePartnerViewModel>();
        }

        async Task GoToTrial()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_TestAccess");
            await NavigateTo<TrialViewModel>();
        }
    }
}
