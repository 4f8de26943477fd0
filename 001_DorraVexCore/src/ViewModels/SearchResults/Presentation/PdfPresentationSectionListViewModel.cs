/*
 * Loads the presentation sections for every flat id in the incoming arguments, lets the user tick
 * sections, and passes the chosen ids on to the PDF presentation screen. The chosen set is
 * remembered across visits in Xamarin.Essentials Preferences, stored as a JSON int array under one
 * fixed key. It is written when the user opens the PDF and again when the view disappears. After
 * each load it is read back to restore the ticks.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Presentation;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Presentation
{
    public class PdfPresentationSectionListViewModel : BasePageModel<PresentationMainInfoArgs>
    {
        private const string SelectedSectionsPreferenceKey = "PdfPresentationSectionListViewModelSavedSelectedSectionList";
        private readonly ISearchObjectsManager _searchObjectsManager;
        private PresentationMainInfoArgs _navigationArgs;

        public override string Title => AppStrings.PdfPresentation;

        public MvxObservableCollection<ComplexPresentationSections> SectionItems { get; } =
            new MvxObservableCollection<ComplexPresentationSections>();

        public PdfPresentationSectionListViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
        }

        public override void Prepare(PresentationMainInfoArgs parameter)
        {
            _navigationArgs = parameter;
        }

        public override Task Initialize()
        {
            return LoadDataCommand.ExecuteAsync();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Saving here keeps the current ticks even when the user leaves without opening the
            // PDF.
            SavedSelectedSectionList = GetSelectedSectionIds();
        }

        public override async Task LoadDataAsync()
        {
            Loading = true;

            // The ids of all flats are merged into one request, so the sections cover the whole
            // selection.
            var flatIds = _navigationArgs.FlatsInfo.SelectMany(flatInfo => flatInfo.FlatIds).ToArray();
            var sectionList = await _searchObjectsManager.GetPresentationSections(flatIds);
            SectionItems.ReplaceWith(sectionList);

            var savedSelectedSections = SavedSelectedSectionList;
            // With the default empty list, sections keep the flags they arrived with; otherwise a
            // section is ticked only if its Id was saved. For example, saved [3, 7] against
            // sections 3, 5 and 7 ticks 3 and 7 and unticks 5.
            if (savedSelectedSections.Length > 0)
            {
                foreach (var section in sectionList)
                    section.IsSelected = savedSelectedSections.Contains(section.Id);
            }

            Loading = false;
        }

        private ISafeAsyncCommand _openPdfPresentationCommand;
        public ISafeAsyncCommand OpenPdfPresentationCommand => _openPdfPresentationCommand ??=
            new SafeAsyncCommand(OpenPdfPresentation);

        private async Task OpenPdfPresentation()
        {
            var selectedSectionIds = GetSelectedSectionIds();

            // With nothing ticked, the user gets an alert, and neither the saved list nor the
            // navigation changes.
            if (selectedSectionIds.Length == 0)
            {
                await Dialog.AlertAsync("Выберите хотя бы одну секцию");
                return;
            }

            // Stored before navigating, so the next visit restores exactly the set that was sent.
            SavedSelectedSectionList = selectedSectionIds;

            var pdfPresentationArgs = new PdfPresentationArgs
                (_navigationArgs.FlatsInfo, _navigationArgs.ClientName, _navigationArgs.AddAccompanyingTextToShare, selectedSectionIds)
            {
                ClientEmail = _navigationArgs.ClientEmail,
                PresentationTitle = _navigationArgs.PresentationTitle
            };

            await NavigationService.Navigate<PdfPresentationViewModel, PdfPresentationArgs>(pdfPresentationArgs);
        }

        private int[] GetSelectedSectionIds() => SectionItems.Where(section => section.IsSelected)
            .Select(section => section.Id).ToArray();

        private int[] SavedSelectedSectionList
        {
            get
            {
                // The "[]" default makes a first run deserialize to an empty array, which
                // LoadDataAsync treats as nothing saved.
                string preference = Preferences.Get(SelectedSectionsPreferenceKey, "[]");
                return JsonConvert.DeserializeObject<int[]>(preference);
            }
            set
            {
                string preference = JsonConvert.SerializeObject(value);
                Preferences.Set(SelectedSectionsPreferenceKey, preference);
            }
        }
    }
}
