/*
 * Collects a message and contact details, and sends them with the device's details through the
 * interaction manager. The constructor copies the name, phone and email from AppSettings into the
 * fields, so the form starts filled in, and edits stay in this view model. SendCommand runs
 * OnSendExecute, which checks the message and the connection, then calls SendIdea. It closes the
 * page only when that call reports success.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Idea
{
    /// <summary>
    /// Sends the agent's idea about the app, with the agent's contacts, which start from the
    /// signed-in agent's, and the device's details.
    /// </summary>
    public class IdeaViewModel : BasePageModel
    {
        private readonly IInteractionManager interactionManager;

        public IdeaViewModel(IInteractionManager interactionManager)
        {
            this.interactionManager = interactionManager;

            // The fields are assigned directly rather than through the properties, so no change
            // notifications are raised during construction.
            name = AppSettings.Name;
            phone = AppSettings.Phone;
            email = AppSettings.Email;
        }

        #region Properties
        public override string Title => AppStrings.IdeaTitle;

        private string name;
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        private string phone;
        public string Phone
        {
            get => phone;
            set => SetProperty(ref phone, value);
        }

        private string email;
        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        private string message;
        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        private IMvxCommand sendCommand;
        public IMvxCommand SendCommand => sendCommand ??=
            new MvxAsyncCommand(OnSendExecute);

        /// <summary>
        /// The rating sent with the message; -1 means none.
        /// </summary>
        protected virtual int Stars => -1;
        #endregion

        /// <summary>
        /// An empty message is refused before anything is sent; once sent, the page closes.
        /// </summary>
        private async Task OnSendExecute()
        {
            if (string.IsNullOrWhiteSpace(Message))
            {
                await Dialog.AlertAsync(AppResources.InputMessage, null, AppStrings.Ok);
                return;
            }

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            Loading = true;

            // sent stays false unless SendIdea returns true. A false result shows the error alert
            // and keeps the page open with the text the agent typed.
            var sent = false;
            await ExceptionInterceptor.Intercept(async () =>
            {
                // The OS version, model and manufacturer come from Xamarin.Essentials DeviceInfo.
                // Stars is virtual, so a derived page can attach a rating.
                sent = await interactionManager.SendIdea(Phone, Name, Message, DeviceInfo.Version.ToString(), Email,
                    phoneModel: DeviceInfo.Model, manufacturer: DeviceInfo.Manufacturer, stars: Stars);
            });

            // Loading is cleared before either result alert is awaited.
            Loading = false;

            if (!sent)
            {
                await Dialog.AlertAsync(AppResources.Error, null, AppStrings.Ok);
                return;
            }

            await Dialog.AlertAsync(AppStrings.IdeaSentMessage, null, AppStrings.Ok);
            // The page closes only once the awaited success alert completes.
            await CloseAsync();
        }
    }
}
