using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// Sends the agent's question to the company; once it is sent, the thank-you page replaces
    /// this one.
    /// </summary>
    public class AskQuestionViewModel : BasePageModel
    {
        private readonly IInteractionManager interactionManager;

        public AskQuestionViewModel(IInteractionManager interactionManager)
        {
            this.interactionManager = interactionManager;
        }

        #region Properties
        public override string Title => AppStrings.AskQuestionTitle;

        private string question;
        public string Question
        {
            get => question;
            set => SetProperty(ref question, value);
        }

        private IMvxCommand sendCommand;
        public IMvxCommand SendCommand => sendCommand ??=
            new MvxAsyncCommand(OnSendExecute);
        #endregion

        /// <summary>
        /// An empty or blank question is refused before anything is sent; a refusal by the server
        /// keeps the page and the text.
        /// </summary>
        private async Task OnSendExecute()
        {
            if (string.IsNullOrWhiteSpace(Question))
            {
                await Dialog.AlertAsync(AppStrings.InputQuestion, null, AppStrings.Ok);
                return;
            }

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            Loading = true;

            var sent = false;
            await ExceptionInterceptor.Intercept(async () =>
            {
                sent = await interactionManager.AskQuestionAsync(Question);
            });

            Loading = false;

            if (!sent)
            {
                await Dialog.AlertAsync(AppResources.Error, null, AppStrings.Ok);
                return;
            }

            await NavigationService.Close(this);
            await NavigateTo<ThankYouViewModel>();
        }
    }
}
