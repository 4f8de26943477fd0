/*
 * Collects what a presentation for one or more selected flats needs: the collection title, client
 * name, optional email, whether to add accompanying text, and PDF or web format. Once the data is
 * valid, it navigates to the matching presentation screen. Prepare stores the flat array and sets
 * the header. Initialize then runs LoadDataCommand, whose LoadDataAsync prefills the collection
 * title from the manager. The type list acts as a single-choice group that
 * OpenNextPresentationViewModel reads back with First. Validation gathers every failing rule into
 * one alert instead of stopping at the first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.NavigationArgs.Presentation;
using DorraVex.Core.ViewModels.SearchResults.Presentation.Items;

namespace DorraVex.Core.ViewModels.SearchResults.Presentation
{
    public class ComplexPresentationInfoViewModel : BasePageModel<ComplexFlatNavArgs[]>
    {
        private readonly IBottomSheetService _bottomSheetService;
        private readonly ISearchObjectsManager _searchObjectsManager;
        private ComplexFlatNavArgs[] _navigationArgs;

        /// <summary>
        /// True when Subtitle is null or empty; Prepare sets a subtitle only when exactly one flat
        /// is passed.
        /// </summary>
        public bool IsTitleWithoutSubtitle => Subtitle.IsNullOrEmpty();

        private string _flatsCollectionName;
        public string FlatsCollectionName
        {
            get => _flatsCollectionName;
            set => SetProperty(ref _flatsCollectionName, value);
        }

        private string _clientName;
        public string ClientName
        {
            get => _clientName;
            set => SetProperty(ref _clientName, value);
        }

        private string _clientEmail;
        public string ClientEmail
        {
            get => _clientEmail;
            set => SetProperty(ref _clientEmail, value);
        }

        /// <summary>
        /// Starts as true, so the accompanying text is included unless the user turns it off.
        /// </summary>
        private bool _addAccompanyingText = true;
        public bool AddAccompanyingText
        {
            get => _addAccompanyingText;
            set => SetProperty(ref _addAccompanyingText, value);
        }

        /// <summary>
        /// Only the PDF entry is built with the extra true argument; OpenNextPresentationViewModel
        /// needs exactly one entry with IsSelected set, because it uses First.
        /// </summary>
        public MvxObservableCollection<PresentationTypeItemViewModel> PresentationTypes { get; } = new MvxObservableCollection<PresentationTypeItemViewModel>
        {
            new PresentationTypeItemViewModel(AppStrings.PdfPresentation, PresentationType.PdfPresentation, true),
            new PresentationTypeItemViewModel(AppStrings.WebPresentation, PresentationType.WebPresentation)
        };

        private IMvxCommand<PresentationTypeItemViewModel> _selectPresentationTypeCommand;
        public IMvxCommand<PresentationTypeItemViewModel> SelectPresentationTypeCommand => _selectPresentationTypeCommand ??=
            new MvxCommand<PresentationTypeItemViewModel>(OnSelectPresentationType);

        private ISafeAsyncCommand _openPresentationCommand;
        public ISafeAsyncCommand OpenPresentationCommand => _openPresentationCommand ??=
            new SafeAsyncCommand(OpenNextPresentationViewModel);

        private IMvxCommand _showClientNameInfoCommand;
        public IMvxCommand ShowClientNameInfoCommand => _showClientNameInfoCommand ??=
            new MvxCommand(ShowClientNameInfo);

        private IMvxCommand _showAccompanyingTextInfoCommand;
        public IMvxCommand ShowAccompanyingTextInfoCommand => _showAccompanyingTextInfoCommand ??=
            new MvxCommand(ShowAccompanyingTextInfo);

        public ComplexPresentationInfoViewModel(IBottomSheetService bottomSheetService,
            ISearchObjectsManager searchObjectsManager)
        {
            _bottomSheetService = bottomSheetService;
            _searchObjectsManager = searchObjectsManager;
        }

        public override void Prepare(ComplexFlatNavArgs[] parameter)
        {
            _navigationArgs = parameter;
            // With one flat, the header shows its number and building; with three flats, for
            // example, the title is the selection format filled with 3 and no subtitle is set.
            if (parameter.Length == 1)
            {
                var flat = parameter.First();
                Title = flat.FlatNumber;
                Subtitle = flat.BuildingTitle;
            }
            else
            {
                Title = string.Format(AppStrings.SelectionOfNRoomsFormat, parameter.Length);
            }
        }

        public override Task Initialize()
        {
            return LoadDataCommand.ExecuteAsync();
        }

        public override async Task LoadDataAsync()
        {
            // Flattens the FlatIds of all flats and takes the first; for flats with ids [12, 15]
            // and [20] this is 12, and with no ids at all it is the type's default value.
            var id = _navigationArgs.SelectMany(flatInfo => flatInfo.FlatIds).FirstOrDefault();
            FlatsCollectionName = await _searchObjectsManager.GetPresentationTitle(id);
        }

        private void OnSelectPresentationType(PresentationTypeItemViewModel selectedPresentationType)
        {
            // Clearing every flag before setting one keeps a single entry selected, provided the
            // passed item belongs to PresentationTypes.
            PresentationTypes.ForEach(type => type.IsSelected = false);
            selectedPresentationType.IsSelected = true;
        }

        private void ShowClientNameInfo()
        {
            _bottomSheetService.ShowInfoBottomSheet(string.Empty, AppStrings.ClientNameInfoDescription);
        }

        private void ShowAccompanyingTextInfo()
        {
            string description;

            // A single flat gets one sentence with its type, area, complex, building and number;
            // several flats get one indented dash line each, joined with newlines.
            if (_navigationArgs.Length == 1)
            {
                var flat = _navigationArgs.First();
                description =
                    $"В продолжение нашего разговора высылаю Вам информацию по {flat.Type} {flat.Area} м² в жилом комплексе «{flat.ObjectTitle}», {flat.BuildingTitle}, {flat.FlatNumber}";
            }
            else
            {
                var selectionDescription = string.Join("\n", _navigationArgs.Select(flat
                    => $"  - ЖК «{flat.ObjectTitle}», {flat.BuildingTitle}, {flat.FlatNumber}"));
                description = $"В продолжение нашего разговора направляю Вам информацию по:\n{selectionDescription}";
            }

            // An empty title is passed, so only the description text carries the content.
            _bottomSheetService.ShowInfoBottomSheet(string.Empty, description);
        }

        private async Task OpenNextPresentationViewModel()
        {
            // Invalid input shows every collected error in one alert and stops before any
            // navigation.
            if (!IsDataValid(out var errorMessage))
            {
                await Dialog.AlertAsync(errorMessage);
                return;
            }

            // First throws InvalidOperationException if no entry is selected.
            var presentationType = PresentationTypes.First(type => type.IsSelected).PresentationType;

            // The whole flat array travels on, and the collection title is passed along as
            // PresentationTitle.
            var presentationInfo = new PresentationMainInfoArgs
            (
                _navigationArgs,
                ClientName,
                AddAccompanyingText
            )
            {
                ClientEmail = ClientEmail,
                PresentationTitle = FlatsCollectionName
            };

            // A presentation type other than these two cases falls through without navigating.
            switch (presentationType)
            {
                case PresentationType.PdfPresentation:
                    await NavigationService.Navigate<PdfPresentationSectionListViewModel, PresentationMainInfoArgs>(presentationInfo);
                    break;
                case PresentationType.WebPresentation:
                    await NavigationService.Navigate<WebPresentationViewModel, PresentationMainInfoArgs>(presentationInfo);
                    break;
            }
        }

        private bool IsDataValid(out string errorMessage)
        {
            List<string> errorList = new List<string>();

            if (FlatsCollectionName.IsNullOrEmpty())
                errorList.Add("Необходимо заполнить название подборки");

            if (ClientName.IsNullOrEmpty())
                errorList.Add("Необходимо заполнить имя клиента");

            // Email is optional; it is checked with the DataAnnotations EmailAddressAttribute only
            // when something was entered.
            if (!ClientEmail.IsNullOrEmpty() && !new EmailAddressAttribute().IsValid(ClientEmail))
                errorList.Add("Email указан неверно");

            // For example, an empty client name together with a malformed email produces two
            // messages joined by Environment.NewLine.
            if (errorList.Any())
            {
                errorMessage = string.Join(Environment.NewLine, errorList);
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }
    }
}
