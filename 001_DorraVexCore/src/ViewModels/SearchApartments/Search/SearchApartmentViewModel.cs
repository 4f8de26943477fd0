/*
 * Searches for flats by number within one residential complex of the stored city and lists the
 * matches page by page. The complex and its optional buildings are chosen on separate picker
 * screens and kept here, and choosing another complex empties the buildings. Find checks that a
 * complex is chosen and that the number parses, then stores a search entity that the paging method
 * reads for every page. Until the first Find that entity is null and every page comes back empty.
 * The pickers and the search all ask for new-building flats.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.LifeComplexes;
using DorraVex.Core.ViewModels.NavigationArgs;
using FlatItemViewModel = DorraVex.Core.ViewModels.SearchResults.FlatItemViewModel;

namespace DorraVex.Core.ViewModels.SearchApartments.Search
{
    /// <summary>
    /// Finds a flat by its number: a residential complex of the stored city is chosen, and
    /// optionally its buildings, then the number is typed. The flats found are listed, and a tap
    /// opens the flat's card.
    /// </summary>
    public class SearchApartmentViewModel : FeedViewModel<FlatItemViewModel>
    {
        #region Fields

        /// <summary>
        /// A page shorter than this is the last one.
        /// </summary>
        private const int PageSize = 20;

        /// <summary>
        /// Runs the flat search for each page.
        /// </summary>
        private readonly ISearchObjectsManager searchObjectsManager;
        /// <summary>
        /// Null until a complex is picked; both the building picker and Find refuse to run without
        /// it.
        /// </summary>
        private LifeComplexEntity selectedComplex;
        /// <summary>
        /// Replaced on each successful Find; LoadNextPageAsync pages through whichever entity is
        /// current.
        /// </summary>
        private SearchObjectsEntity searchObjectsEntity;
        /// <summary>
        /// The number as typed; it is parsed only when Find runs.
        /// </summary>
        private string flatNumber;

        #endregion Fields

        public SearchApartmentViewModel(ISearchObjectsManager searchObjectsManager)
        {
            this.searchObjectsManager = searchObjectsManager;
            BuildingsItemsCollection = new MvxObservableCollection<SearchFilterBuildingItemViewModel>();
            SelectComplexCommand = new SafeAsyncCommand(SelectComplexAsync);
            SelectBuildingsCommand = new SafeAsyncCommand(SelectBuildingsAsync);
            DeleteBuildingCommand = new MvxCommand<SearchFilterBuildingItemViewModel>(DeleteBuilding);
            FindCommand = new SafeAsyncCommand(FindAsync);
        }

        #region Properties

        public override string Title => AppStrings.SearchApartmentTitle;

        public string ComplexString => AppStrings.SelectionComplex;

        public string BuildingsString => AppStrings.SelectionBuilding;

        public string FlatNumberString => AppStrings.ApartmentNumberString;

        /// <summary>
        /// Shows the "not specified" text until a complex is chosen.
        /// </summary>
        public string ComplexName => selectedComplex?.Name ?? AppStrings.NoSpecified;

        public MvxObservableCollection<SearchFilterBuildingItemViewModel> BuildingsItemsCollection { get; }

        /// <summary>
        /// The collection raises no change for this property, so every method that changes the
        /// buildings raises it by hand.
        /// </summary>
        public bool AnySelectedBuildings => BuildingsItemsCollection.Any();

        public string FlatNumber
        {
            get => flatNumber;
            set => SetProperty(ref flatNumber, value);
        }

        public ISafeAsyncCommand SelectComplexCommand { get; }

        public ISafeAsyncCommand SelectBuildingsCommand { get; }

        public IMvxCommand<SearchFilterBuildingItemViewModel> DeleteBuildingCommand { get; }

        public ISafeAsyncCommand FindCommand { get; }

        #endregion Properties

        /// <summary>
        /// The complex picker lets several complexes be ticked; the flat is looked for in the last
        /// one ticked. A new complex drops the buildings chosen in the old one.
        /// </summary>
        private async Task SelectComplexAsync()
        {
            // The current complex goes in already ticked so the picker opens showing it.
            var selected = new List<LifeComplexItemViewModel>();
            if (selectedComplex.IsNotNull())
            {
                selected.Add(new LifeComplexItemViewModel(selectedComplex, true));
            }

            // The city falls back to 1 when no city is stored; the search in FindAsync uses the
            // same fallback.
            var result = await NavigationService
                .Navigate<SelectLifeComplexesViewModel, SelectLifeComplexesNavigationArgs, List<LifeComplexItemViewModel>>(
                    new SelectLifeComplexesNavigationArgs
                    {
                        CityId = AppSettings.CityObject?.Id ?? 1,
                        SelectedComplexes = selected,
                        LCsType = BuildingType.New,
                        PropType = PropertyType.Flat
                    });

            var complex = result?.LastOrDefault()?.Entity;
            // A cancelled picker, an empty choice or the same complex again returns here, and the
            // chosen buildings stay.
            if (complex.IsNull() || complex.Id == selectedComplex?.Id)
            {
                return;
            }

            selectedComplex = complex;
            // The buildings belong to the old complex, so they are dropped.
            BuildingsItemsCollection.Clear();
            await RaisePropertyChanged(nameof(ComplexName));
            await RaisePropertyChanged(nameof(AnySelectedBuildings));
        }

        private async Task SelectBuildingsAsync()
        {
            if (selectedComplex.IsNull())
            {
                await Dialog.AlertAsync(AppStrings.SelectComplexFirst);
                return;
            }

            // The chosen buildings go back to the picker ticked, so the agent edits the current
            // choice rather than starting over.
            var selected = BuildingsItemsCollection
                .Select(vm => new SelectableBuildingItemViewModel(vm.Entity, true))
                .ToList();

            var result = await NavigationService
                .Navigate<SelectBuildingsViewModel, SelectBuildingsNavigationArgs, List<SelectableBuildingItemViewModel>>(
                    new SelectBuildingsNavigationArgs
                    {
                        LifeComplexId = selectedComplex.Id,
                        LifeComplexName = selectedComplex.Name,
                        SelectedBuildings = selected,
                        BuildingType = BuildingType.New,
                        PropertyType = PropertyType.Flat
                    });

            // A null result leaves the current buildings unchanged.
            if (result.IsNull())
            {
                return;
            }

            // Each item carries DeleteBuildingCommand, so its remove button calls DeleteBuilding
            // with that item.
            BuildingsItemsCollection.ReplaceWith(result.Select(vm =>
                new SearchFilterBuildingItemViewModel(vm.Entity, DeleteBuildingCommand)));
            await RaisePropertyChanged(nameof(AnySelectedBuildings));
        }

        private void DeleteBuilding(SearchFilterBuildingItemViewModel item)
        {
            BuildingsItemsCollection.Remove(item);
            RaisePropertyChanged(nameof(AnySelectedBuildings));
        }

        private async Task FindAsync()
        {
            if (selectedComplex.IsNull())
            {
                await Dialog.AlertAsync(AppStrings.SelectComplexFirst);
                return;
            }

            // Surrounding spaces are trimmed first, so " 12 " gives 12, while "12a" or an empty
            // field shows the prompt to enter a number.
            if (!int.TryParse(FlatNumber?.Trim(), out var number))
            {
                await Dialog.AlertAsync(AppStrings.InputApartmentNumber);
                return;
            }

            // When no building is chosen, BuildingIds is an empty list.
            searchObjectsEntity = new SearchObjectsEntity
            {
                CityId = AppSettings.CityObject?.Id ?? 1,
                LifeComplexesIds = new List<int> { selectedComplex.Id },
                BuildingIds = BuildingsItemsCollection.Select(vm => vm.Entity.Id).ToList(),
                FlatNumber = number,
                BuildingType = BuildingType.New,
                PropertyType = PropertyType.Flat
            };

            // The alert below reads IsEmpty only after the refresh has finished.
            await RefreshCommand.ExecuteAsync();

            if (IsEmpty)
            {
                await Dialog.AlertAsync(AppResources.UnfortunatelyNotFound);
            }
        }

        protected override async Task<PageContainer<FlatItemViewModel>> LoadNextPageAsync(int itemsToSkip)
        {
            // Before the first Find there is nothing to search, so the page is empty.
            if (searchObjectsEntity.IsNull())
            {
                return new PageContainer<FlatItemViewModel>(new FlatItemViewModel[0], TotalCount);
            }

            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return new PageContainer<FlatItemViewModel>(new FlatItemViewModel[0], TotalCount);
            }

            // itemsToSkip moves the window forward; each request asks for at most PageSize flats.
            var result = await searchObjectsManager.SearchFlatListAsync(searchObjectsEntity, itemsToSkip, PageSize);
            // A null result or a null flat list becomes an empty list: 0 is below 20, so the total
            // becomes ItemsCount and paging stops.
            var items = result?.Flats?.Select(flat => new FlatItemViewModel(flat, BuildingType.New)).ToList()
                        ?? new List<FlatItemViewModel>();

            // A short page ends the list; a full one keeps paging open.
            var totalCount = items.Count < PageSize ? ItemsCount + items.Count : int.MaxValue;
            // With 40 items loaded and 7 returned, the total is 47 and paging ends; 20 returned
            // gives int.MaxValue, so another page is asked for.
            return items.ToPageContainer(totalCount);
        }

        /// <summary>
        /// A tap runs the flat item's own details command, which opens its card.
        /// </summary>
        protected override Task OnItemSelectedAsync(FlatItemViewModel item)
        {
            return item.ShowDetailsCommand.ExecuteAsync();
        }
    }
}
