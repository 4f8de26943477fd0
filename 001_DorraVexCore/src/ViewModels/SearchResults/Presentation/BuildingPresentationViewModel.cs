/*
 * Shows one building's presentation link, received through navigation, and offers three actions on
 * it: sharing it as text, opening it through the platform, and emailing it. Prepare must run
 * before any command, because PresentationUrl and the email request both read the stored
 * navigation arguments. Emailing takes two steps. SendToEmail opens a bottom sheet and passes it
 * OnConfirmEmailToSend as a callback, which then builds the request from the building id and the
 * entered address.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.RatingService;
        using DorraVex.Core.Services.Toast;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Presentation;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Presentation
{
    public class BuildingPresentationViewModel : BasePageModel<BuildingPresentationArgs>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        private readonly IBottomSheetService _bottomSheetService;
        private readonly IToastService _toastService;
        private BuildingPresentationArgs _navigationArgs;

        /// <summary>
        /// Reads the arguments stored by Prepare, so it has no meaningful value before Prepare
        /// runs.
        /// </summary>
        public string PresentationUrl => _navigationArgs.PresentationUrl;

        private ISafeAsyncCommand _shareCommand;
        /// <summary>
        /// Each command is created on first access and reused after that, through the ??=
        /// assignment.
        /// </summary>
        public ISafeAsyncCommand ShareCommand => _shareCommand ??= new SafeAsyncCommand(SharePresentation);

        private ISafeAsyncCommand _saveCommand;
        public ISafeAsyncCommand SaveCommand => _saveCommand ??= new SafeAsyncCommand(SaveLocal);

        private IMvxCommand _sendToEmailCommand;
        public IMvxCommand SendToEmailCommand => _sendToEmailCommand ??= new MvxCommand(SendToEmail);

        public BuildingPresentationViewModel(ISearchObjectsManager searchObjectsManager,
            IBottomSheetService bottomSheetService, IToastService toastService)
        {
            _searchObjectsManager = searchObjectsManager;
            _bottomSheetService = bottomSheetService;
            _toastService = toastService;
        }

        public override void Prepare(BuildingPresentationArgs parameter)
        {
            // Title and Subtitle are reused later as the building and complex names inside the
            // shared text.
            Title = parameter.Title;
            Subtitle = parameter.SubTitle;
            _navigationArgs = parameter;
        }

        private async Task SharePresentation()
        {
            // The shared message puts Subtitle and Title into the sentence and places the URL on
            // its own line after a newline.
            await Share.RequestAsync(new ShareTextRequest()
            {
                Text =
                    $"В продолжение нашего разговора высылаю Вам информацию о {Subtitle} в ЖК {Title}\n{PresentationUrl}",
                Title = "Презентация по корпусу"
            });
        }

        private async Task SaveLocal()
        {
            // Runs the platform OpenUrl call on a thread-pool thread, and the command's task stays
            // pending until that call returns.
            await Task.Run(() =>
            {
                Mvx.IoCProvider.Resolve<IPlatformAction>().OpenUrl(PresentationUrl);
            });
        }

        private void SendToEmail()
        {
            _bottomSheetService.ShowPresentationEnterEmailBottomSheet(OnConfirmEmailToSend);
        }

        private async Task OnConfirmEmailToSend(string email)
        {
            // A null or empty address returns here, so no request is sent and the rating trigger
            // below does not fire.
            if (email.IsNullOrEmpty())
                return;

            await ExceptionInterceptor.Intercept(async () =>
            {
                var info = new BuildingPresentationRequestDto(_navigationArgs.BuildingId)
                {
                    Email = email
                };

                // The toast appears only when the manager reports true; any other result finishes
                // silently here.
                if (await _searchObjectsManager.GetBuildingPresentation(info) == true)
                {
                    _toastService.ShowToast("Презентация отправлена");
                }
            });

            // Fires after the intercepted block has returned, whether or not the presentation
            // request succeeded.
            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("presentation_mail");
        }
    }
}
