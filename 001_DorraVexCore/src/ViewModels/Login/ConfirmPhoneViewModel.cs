/*
 * Phone version of the code-confirmation screen. Prepare stores the phone number, and
 * ConfirmCodeAsync checks the code through the login manager. On a non-null result it saves the
 * number for the next login, registers push and enters the main flow through the base class.
 * Resend restarts the cooldown and requests a new code for the number. A separate command switches
 * to email login.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Cities;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Data.Managers.Users;
using DorraVex.Core.Data.Services.Rest.Push;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Onboardings;
using DorraVex.Core.ViewModels.QuickTour;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Login
{
    public class ConfirmPhoneViewModel : ConfirmCodeViewModelBase, IMvxViewModel<string>
    {
        private readonly ILoginManager loginManager;

        /// <summary>
        /// Digits-only string passed in by LoginByPhoneViewModel. It is both sent to the server and
        /// saved to preferences.
        /// </summary>
        private string phoneNumber;

        public ConfirmPhoneViewModel(
            ILoginManager loginManager,
            IUsersManager usersManager,
            ICitiesManager citiesManager,
            IPushRegistrationService pushRegistrationService)
            : base(usersManager, citiesManager, pushRegistrationService)
        {
            this.loginManager = loginManager;

            ShowLoginByEmailCommand = new MvxAsyncCommand(ShowLoginByEmailAsync); 
        }

        public override string Title => AppStrings.VerificationString;

        public override string Description => AppStrings.VerificationDescriptionString;

        public IMvxAsyncCommand ShowLoginByEmailCommand { get; }

        public void Prepare(string parameter)
        {
            phoneNumber = parameter;
        }

        protected override async Task ConfirmCodeAsync()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // The task is kept so its Result can be read after the try. On BadResponceException
            // the incorrect-code flag is set before the rethrow, so the message appears even
            // though the exception propagates.
            var confirmPhoneTask = loginManager.ConfirmPhoneAsync(Code, phoneNumber);

            try
            {
                await confirmPhoneTask;
            }
            catch (BadResponceException)
            {
                IsIncorrectCode = true;
                throw;
            }

            if (confirmPhoneTask.Result.IsNotNull())
            {
                // Saved under "SavedPhoneNumber" only after a successful confirmation.
                // LoginByPhoneViewModel reads this key and parses it as a number to prefill its
                // field.
                Preferences.Set("SavedPhoneNumber", phoneNumber);
                RegistationPush();
                await NavigateToMainFlowAsync();
            }
        }

        protected override async Task RetryToGetCodeAgainAsync()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // The cooldown restarts before the request, so it applies whatever the result is. The
            // success alert shows only when the call returns true.
            DisableGetCodeAgain();

            if (await loginManager.ReceiveCodeByPhoneNumberAsync(phoneNumber))
            {
                Dialog.Alert(AppStrings.CodeSendSucessfullString, null, "ОК");
            }
        }

        private async Task ShowLoginByEmailAsync()
        {
            await NavigateTo<LoginByEmailViewModel>();
        }
    }
}
