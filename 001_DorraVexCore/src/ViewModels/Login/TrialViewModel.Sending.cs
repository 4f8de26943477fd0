using System.Threading.Tasks;
using MvvmCross;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Login
{
    public partial class TrialViewModel
    {
        public override string Title => AppStrings.TrialTitle;

        /// <summary>
        /// Sends the form as a trial request; every field is required. The page closes once the
        /// request is accepted.
        /// </summary>
        private async Task SendData()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, AppStrings.Ok);
                return;
            }

            // A second tap while the request runs is ignored.
            if (Loading)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(City) || string.IsNullOrWhiteSpace(Name) ||
                string.IsNullOrWhiteSpace(Phone) || string.IsNullOrWhiteSpace(Email))
            {
                Dialog.Alert(AppStrings.FillAllFields, null, AppStrings.Ok);
                return;
            }

            Loading = true;
            var isSent = false;

            // A failed request has already been shown to the user by the interceptor.
            var isCompleted = await ExceptionInterceptor.Intercept(async () =>
            {
                isSent = await Mvx.IoCProvider.Resolve<IInteractionManager>()
                                  .SendTrialRequest(City.Trim(), Name.Trim(), Phone.Trim(), Email.Trim());
            });

            Loading = false;

            if (!isCompleted)
            {
                return;
            }

            if (!isSent)
            {
                await Dialog.AlertAsync(AppStrings.TrialRequestFailMessage, null, AppStrings.Ok);
                return;
            }

            await Dialog.AlertAsync(AppStrings.TrialRequestSuccessMessage, null, AppStrings.Ok);
            await NavigationService.Close(this);
        }
    }
}
