/*
 * Email version of the code-confirmation screen. Prepare receives the address, and
 * ConfirmCodeAsync sends it with the entered code to the login manager. A non-null result
 * registers for push and enters the main flow through the base class. Resend asks for a new email
 * code and restarts the cooldown.
 */
using System.Threading.Tasks;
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

namespace DorraVex.Core.ViewModels.Login
{
    public class ConfirmEmailViewModel : ConfirmCodeViewModelBase, IMvxViewModel<string>
    {
        private readonly ILoginManager loginManager;
        private readonly IUsersManager usersManager;

        private string email;

        public ConfirmEmailViewModel(
            ILoginManager loginManager,
            IUsersManager usersManager,
            ICitiesManager citiesManager,
            IPushRegistrationService pushRegistrationService)
            : base(usersManager, citiesManager, pushRegistrationService)
        {
            this.loginManager = loginManager;
            this.usersManager = usersManager;
        }

        public override string Title => AppStrings.SignInByEmailString;

        public override string Description => AppStrings.DescriptionSignInByEmailForCodeString;

        protected override async Task ConfirmCodeAsync()
        {
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // The task is kept in a variable so its Result can be read after the try. A
            // BadResponceException marks the code as incorrect and is rethrown to the caller.
            var confirmEmailTask = loginManager.ConfirmEmailAsync(Code, email);

            try
            {
                await confirmEmailTask;
            }
            catch (BadResponceException)
            {
                IsIncorrectCode = true;
                throw;
            }

            // A null result leaves the user on this screen with no message.
            if (confirmEmailTask.Result.IsNotNull())
            {
                RegistationPush();
                await NavigateToMainFlowAsync();
            }
        }

        protected override async Task RetryToGetCodeAgainAsync()
        {
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // The cooldown restarts before the request, so it applies even when sending returns
            // false. The success alert shows only when the call returns true.
            DisableGetCodeAgain();

            if (await loginManager.ReceiveCodeByEmailAsync(email))
            {
                Dialog.Alert(AppStrings.CodeSendSucessfullString, null, "ОК");
            }
        }

        /// <summary>
        /// Must run before any command, since both the confirm and resend calls use email.
        /// </summary>
        public void Prepare(string parameter)
        {
            email = parameter;
        }
    }
}
