/*
 * Builds the presentation and the actions on its links. Prepare stores the navigation args, and
 * Initialize runs LoadDataCommand; LoadDataAsync sends a generation request built from those args
 * and keeps the returned links. Copy and share read the short links and do nothing until a load
 * has returned files. The email action opens a bottom sheet whose callback sends a second
 * generation request with the email set and shows the server's reply.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Presentation;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Presentation
{
    /// <summary>
    /// Generates the PDF presentation of the flats passed in from the chosen sections. The view
    /// downloads and shows the file at LongPresentationUrl; the agent can copy, share or email its
    /// link.
    /// </summary>
    public class PdfPresentationViewModel : BasePageModel<PdfPresentationArgs>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        private readonly IBottomSheetService _bottomSheetService;

        /// <summary>
        /// Set only in Prepare; CreateRequest and SharePresentation read it without a null check,
        /// so Prepare must run before Initialize and before any command.
        /// </summary>
        private PdfPresentationArgs _navigationArgs;
        /// <summary>
        /// One short URL per returned file, in server order; null until a load returns files, which
        /// is what CopyLink and SharePresentation check.
        /// </summary>
        private string[] _shortPresentationUrls;
        private string _longPresentationUrl;

        public override string Title => AppStrings.PdfPresentation;

        /// <summary>
        /// The first file's long URL; null until generation returns a file.
        /// </summary>
        public string LongPresentationUrl
        {
            get => _longPresentationUrl;
            private set => SetProperty(ref _longPresentationUrl, value);
        }

        private ISafeAsyncCommand _copyLinkCommand;
        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public ISafeAsyncCommand CopyLinkCommand => _copyLinkCommand ??= new SafeAsyncCommand(CopyLink);

        private ISafeAsyncCommand _shareCommand;
        public ISafeAsyncCommand ShareCommand => _shareCommand ??= new SafeAsyncCommand(SharePresentation);

        private IMvxCommand _sendToEmailCommand;
        public IMvxCommand SendToEmailCommand => _sendToEmailCommand ??= new MvxCommand(SendToEmail);

        public PdfPresentationViewModel(ISearchObjectsManager searchObjectsManager,
            IBottomSheetService bottomSheetService)
        {
            _searchObjectsManager = searchObjectsManager;
            _bottomSheetService = bottomSheetService;
        }

        public override void Prepare(PdfPresentationArgs parameter)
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

            var result = await _searchObjectsManager.PresentationGenerate(CreateRequest());

            // A null result or a null Presentation also leaves fileUrls null, so both take the
            // error branch.
            var fileUrls = result?.Presentation?.FileUrls;
            if (fileUrls.IsNotNullNorEmpty())
            {
                // Short URLs are kept for copy and share, the long one is what the view downloads.
                _shortPresentationUrls = fileUrls.Select(presentationUrlDto => presentationUrlDto.ShortUrl).ToArray();
                // With several files all short URLs are kept, but only the first file's long URL
                // is shown.
                LongPresentationUrl = fileUrls.First().LongUrl;
            }
            else
            {
                Dialog.Alert(AppResources.Error, null, AppStrings.Ok);
            }

            Loading = false;
        }

        /// <summary>
        /// The request for the chosen flats and sections; with an email the server mails the
        /// presentation instead of only returning its links.
        /// </summary>
        private ComplexPresentationRequestDto CreateRequest(string email = null)
        {
            // FlatIds flattens the ids of every flat entry: entries holding [1, 2] and [3] send
            // [1, 2, 3]. PresentationType is set only when an email is given.
            return new ComplexPresentationRequestDto
            {
                FlatIds = _navigationArgs.FlatsInfo.SelectMany(flatInfo => flatInfo.FlatIds).ToArray(),
                Sections = _navigationArgs.SectionIds,
                Name = _navigationArgs.ClientName,
                PresentationTitle = _navigationArgs.PresentationTitle,
                PresentationType = email.IsNullOrEmpty() ? null : PresentationType.PdfPresentation.GetDescriptionValue(),
                Email = email
            };
        }

        private async Task CopyLink()
        {
            if (_shortPresentationUrls.IsNullOrEmpty())
            {
                return;
            }

            // Only the first link is copied, even when the server returned several files.
            await Clipboard.SetTextAsync(_shortPresentationUrls.First());
            Dialog.Toast(AppStrings.LinkCopied);
        }

        private async Task SharePresentation()
        {
            if (_shortPresentationUrls.IsNullOrEmpty())
            {
                return;
            }

            var flatsInfo = _navigationArgs.FlatsInfo;
            // Two links a and b become "a\nb"; with no accompanying text this is the whole
            // message.
            var shortUrlsToShare = string.Join("\n", _shortPresentationUrls);
            string messageToShare = shortUrlsToShare;

            // The accompanying text names the one flat with its type and area, or lists several.
            if (_navigationArgs.AddAccompanyingTextToShare && flatsInfo.Length == 1)
            {
                var flat = flatsInfo.First();
                // Arguments fill the format's placeholders 0 to 5 in this order, with the joined
                // links last, so the resource string must keep that order.
                messageToShare = string.Format(AppStrings.PresentationShareFlatFormat,
                    flat.Type, flat.Area, flat.ObjectTitle, flat.BuildingTitle, flat.FlatNumber, shortUrlsToShare);
            }
            else if (_navigationArgs.AddAccompanyingTextToShare)
            {
                // Each flat is formatted with the item format and the lines are joined; the list
                // then fills placeholder 0 and the links placeholder 1.
                var flatsList = string.Join("\n",
                    flatsInfo.Select(flat => string.Format(AppStrings.PresentationShareFlatItemFormat, flat.ObjectTitle, flat.BuildingTitle, flat.FlatNumber)));
                messageToShare = string.Format(AppStrings.PresentationShareFlatsFormat, flatsList, shortUrlsToShare);
            }

            await Share.RequestAsync(messageToShare, AppStrings.ShareString);
            // The rating trigger fires once the share request has completed.
            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("presentation_share");
        }

        private void SendToEmail()
        {
            // The sheet is prefilled with the client's email; the send happens in
            // OnConfirmEmailToSend.
            _bottomSheetService.ShowPresentationEnterEmailBottomSheet(OnConfirmEmailToSend, _navigationArgs.ClientEmail);
        }

        private async Task OnConfirmEmailToSend(string email)
        {
            // A cancelled or empty entry sends nothing.
            if (email.IsNullOrEmpty())
                return;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // The same request as the load, but with the email, so the server mails the file
                // instead of only returning links.
                var result = await _searchObjectsManager.PresentationGenerate(CreateRequest(email));

                var message = result?.Presentation?.Send;
                // An empty or missing Send text shows no alert.
                if (!string.IsNullOrEmpty(message))
                {
                    Dialog.Alert(message);
                }
            });

            // Fires after the intercepted request has finished.
            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("presentation_mail");
        }
    }
}
