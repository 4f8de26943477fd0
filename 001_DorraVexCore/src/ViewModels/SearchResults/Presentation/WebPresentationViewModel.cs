/*
 * Generates a web presentation for one or more flats and lets the user copy, share or email its
 * links. Prepare stores the navigation args, which the loading, sharing and email steps read.
 * Initialize runs LoadDataCommand, whose LoadDataAsync requests the presentation and keeps the
 * short and long URLs it returns. CopyLink and SharePresentation use the short URLs, and the view
 * binds to the first long URL. SendToEmail opens a bottom sheet whose confirmation calls the
 * generator again with an email address; sharing and a confirmed email each fire a rating trigger.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Presentation;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Presentation
{
    public class WebPresentationViewModel : BasePageModel<PresentationMainInfoArgs>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        private readonly IBottomSheetService _bottomSheetService;

        private PresentationMainInfoArgs _navigationArgs;
        /// <summary>
        /// Parallel to _longPresentationUrls, with one entry per returned web URL; only copy and
        /// share read it, so it raises no change notification.
        /// </summary>
        private string[] _shortPresentationUrls;
        private string[] _longPresentationUrls;
        
        public override string Title => AppStrings.WebPresentation;

        private string[] LongPresentationUrls
        {
            get => _longPresentationUrls;
            set
            {
                // This is a reference comparison, so a fresh array from LoadDataAsync always
                // counts as a change, even when it holds the same URLs.
                if (_longPresentationUrls == value) return;

                _longPresentationUrls = value;
                RaisePropertyChanged(() => LongPresentationUrl);
            }
        }

        /// <summary>
        /// The view shows only the first long URL; it is null until data loads or when no URLs came
        /// back.
        /// </summary>
        public string LongPresentationUrl => LongPresentationUrls?.FirstOrDefault();

        private ISafeAsyncCommand _copyLinkCommand;
        /// <summary>
        /// Commands are created on first access and then reused.
        /// </summary>
        public ISafeAsyncCommand CopyLinkCommand => _copyLinkCommand ?? (_copyLinkCommand =
                                                        new SafeAsyncCommand(CopyLink));

        private ISafeAsyncCommand _shareCommand;
        public ISafeAsyncCommand ShareCommand => _shareCommand ?? (_shareCommand =
                                                     new SafeAsyncCommand(SharePresentation));

        private IMvxCommand _sendToEmailCommand;
        public IMvxCommand SendToEmailCommand => _sendToEmailCommand ?? (_sendToEmailCommand =
                                                     new MvxCommand(SendToEmail));
        

        public WebPresentationViewModel(ISearchObjectsManager searchObjectsManager,
            IBottomSheetService bottomSheetService)
        {
            _searchObjectsManager = searchObjectsManager;
            _bottomSheetService = bottomSheetService;
        }

        public override void Prepare(PresentationMainInfoArgs parameter)
        {
            _navigationArgs = parameter;
        }

        public override Task Initialize()
        {
            return LoadDataCommand.ExecuteAsync();
        }

        public override async Task LoadDataAsync()
        {
            Loading = true;
            var flatsInfo = _navigationArgs.FlatsInfo;

            var request = new ComplexPresentationRequestDto
            {
                FlatIds = flatsInfo.SelectMany(flatInfo => flatInfo.FlatIds).ToArray(),
                Name = _navigationArgs.ClientName,
                PresentationTitle = _navigationArgs.PresentationTitle
            };

            var result = await _searchObjectsManager.PresentationGenerate(request);

            // When result or Presentation is null, the conditional chain yields null and ?? false
            // skips the block, leaving any earlier URLs in place.
            if (!result?.Presentation?.WebUrls.IsNullOrEmpty() ?? false)
            {
                var webUrls = result.Presentation.WebUrls;

                _shortPresentationUrls = webUrls
                    .Select(presentationUrlDto => presentationUrlDto.ShortUrl).ToArray();
                LongPresentationUrls = webUrls.Select(presentationUrlDto => presentationUrlDto.LongUrl).ToArray();
            }

            Loading = false;
        }

        private async Task CopyLink()
        {
            // Copies only the first short URL; the toast appears after the copy call completes.
            await Clipboard.SetTextAsync(_shortPresentationUrls?.FirstOrDefault());
            Dialog.Toast("Ссылка скопирована");
        }

        private async Task SharePresentation()
        {
            var flatsInfo = _navigationArgs.FlatsInfo;
            // All short URLs go into the message, one per line.
            var shortUrlsToShare = string.Join("\n", _shortPresentationUrls);
            string messageToShare;
            // There are three message forms: bare URLs when no accompanying text is requested; for
            // a single flat, a sentence naming its type, area, complex, building and flat number;
            // for several flats, an intro followed by one indented line per flat.
            if (!_navigationArgs.AddAccompanyingTextToShare)
            {
                messageToShare = shortUrlsToShare;
            }
            else if (flatsInfo.Length == 1)
            {
                var flatInfo = flatsInfo.First();
                messageToShare = $"В продолжение нашего разговора высылаю Вам информацию по {flatInfo.Type} {flatInfo.Area} м² в жилом комплексе «{flatInfo.ObjectTitle}», {flatInfo.BuildingTitle}, {flatInfo.FlatNumber}\n{shortUrlsToShare}";
            }
            else
            {
                var flatsList = string.Join("\n",
                    flatsInfo.Select(flat => $"  - ЖК «{flat.ObjectTitle}», {flat.BuildingTitle}, {flat.FlatNumber}"));
                messageToShare = $"В продолжение нашего разговора направляю Вам информацию по:\n{flatsList}\n{shortUrlsToShare}";
            }

            await Share.RequestAsync(messageToShare, "Поделиться");
            // The rating trigger fires after the share sheet call returns.
            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("presentation_share");
        }

        private void SendToEmail()
        {
            var flatsInfo = _navigationArgs.FlatsInfo;
            
            // Analytics are reported only for a single flat: the Flat type reports a cart or
            // presentation event depending on FromCart, Parking reports its own event, and other
            // types report nothing.
            if (flatsInfo.Length == 1)
            {
                var flatInfo = flatsInfo.First();
                var isSpbSearchResult = flatInfo.PropertyType == PropertyType.Flat;
                
                if (isSpbSearchResult)
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report(flatInfo.FromCart
                        ? $"page_agentcart_btn_SendToEmail"
                        : $"page_presentation_btn_SendToEmail");
                else if(flatInfo.PropertyType == PropertyType.Parking)
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report($"page_presentation_Parking_btn_SendToEmail");
            }
            
            // The bottom sheet is prefilled with the client email and calls OnConfirmEmailToSend
            // with the address the user confirms.
            _bottomSheetService.ShowPresentationEnterEmailBottomSheet(
                OnConfirmEmailToSend,
                _navigationArgs.ClientEmail);
        }

        private async Task OnConfirmEmailToSend(string email)
        {
            // An empty email stops here, before both the request and the rating trigger.
            if (email.IsNullOrEmpty())
                return;

            await ExceptionInterceptor.Intercept(async () =>
            {
                var flatsInfo = _navigationArgs.FlatsInfo;

                // Uses the same flat ids, name and title as LoadDataAsync, plus the web
                // presentation type value and the target email.
                var request = new ComplexPresentationRequestDto
                {
                    FlatIds = flatsInfo.SelectMany(flatInfo => flatInfo.FlatIds).ToArray(),
                    Name = _navigationArgs.ClientName,
                    PresentationType = PresentationType.WebPresentation.GetDescriptionValue(),
                    PresentationTitle = _navigationArgs.PresentationTitle,
                    Email = email
                };

                var result = await _searchObjectsManager.PresentationGenerate(request);

                // The server's Send text is shown as it is; nothing is shown when it is null or
                // empty.
                var message = result?.Presentation?.Send;
                if (!string.IsNullOrEmpty(message))
                {
                    Dialog.Alert(message);
                }
            });

            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("presentation_mail");
        }
    }
}
