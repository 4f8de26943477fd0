/*
 * Shows storage units split by corpus (life block) and entrance, one corpus and one entrance at a
 * time, with arrows to step between them and a sort picker. Prepare fixes the search request, an
 * initial price-ascending sort and the starting corpus title, and Initialize then loads.
 * LoadDataAsync runs one search per numeric block id and stores each block's results under its
 * title. ApplyFilter then narrows Items to the current corpus and entrance and sets the arrow
 * visibility. The step commands move the corpus or entrance index within range and re-run
 * ApplyFilter, while GoToSort changes the request's sort and reloads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Storages;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Core.ViewModels.SearchResults.Sort;
using Xamarin.Essentials;
using ComplexItemViewModel = DorraVex.Core.ViewModels.SearchResults.Complex.ComplexItemViewModel;

namespace DorraVex.Core.ViewModels.SearchResults.Storage
{
    public class StoragesViewModel : BasePageModel<StoragesNavigationArgs>
    {
        /// <summary>
        /// Search request shared across all loads; its BuildingIds and sort fields are overwritten
        /// before searches.
        /// </summary>
        private SearchObjectsEntity _searchObjectsEntity;
        private List<LifeBlockEntity> _lifeBlocks;
        private FlatParametersItemViewModel _selectedStorage;
        private SortItemViewModel _currentSort;
        /// <summary>
        /// Maps each block title to its storage items and is rebuilt on each load. The stored
        /// sequences are lazy iterators, so each enumeration creates new ComplexItemViewModel
        /// instances.
        /// </summary>
        private Dictionary<string, IEnumerable<ComplexItemViewModel>> _corpuses;
        /// <summary>
        /// Distinct entrance names of the current corpus in sorted order, refilled in place by
        /// ProduceEntrancesList.
        /// </summary>
        private readonly List<string> _entrancesList;

        private readonly ISearchObjectsManager _searchObjectsManager;

        private bool sortAscension;

        public bool SortAscension
        {
            get => sortAscension;
            set => SetProperty(ref sortAscension, value);
        }

        private string sortText;

        public string SortText
        {
            get { return sortText; }
            set { SetProperty(ref sortText, value); }
        }

        public override string Title => CurrentCorpus;

        public MvxObservableCollection<ComplexItemViewModel> Items { get; }

        private string _currentCorpus;

        public string CurrentCorpus
        {
            get => _currentCorpus;
            set => SetProperty(ref _currentCorpus, value);
        }

        private string _currentEntrance;

        public string CurrentEntrance
        {
            get => _currentEntrance;
            set => SetProperty(ref _currentEntrance, value);
        }
        
        private bool _leftRoomArrowVisible;
        
        public bool LeftCorpusArrowVisible
        {
            get => _leftRoomArrowVisible;
            set => SetProperty(ref _leftRoomArrowVisible, value);
        }
        
        private bool _rightRoomArrowVisible;
        
        public bool RightCorpusArrowVisible
        {
            get => _rightRoomArrowVisible;
            set => SetProperty(ref _rightRoomArrowVisible, value);
        }
        
        private bool _leftEnterArrowVisible;
        
        public bool LeftEnterArrowVisible
        {
            get => _leftEnterArrowVisible;
            set => SetProperty(ref _leftEnterArrowVisible, value);
        }

        private bool _rightEnterArrowVisible;
        
        public bool RightEnterArrowVisible
        {
            get => _rightEnterArrowVisible;
            set => SetProperty(ref _rightEnterArrowVisible, value);
        }
        
        /// <summary>
        /// Index into _entrancesList; the setter also notifies CurrentEntrance so bindings re-read
        /// it.
        /// </summary>
        private int entrancePosition;

        public int EntrancePosition
        {
            get => entrancePosition;
            set
            {
                SetProperty(ref entrancePosition, value);
                RaisePropertyChanged(nameof(CurrentEntrance));
            }
        }
        
        /// <summary>
        /// Index into the corpus titles in the dictionary's enumeration order; ApplyFilter derives
        /// CurrentCorpus from it.
        /// </summary>
        private int corpusIndex;

        public int CorpusIndex
        {
            get => corpusIndex;
            set
            {
                SetProperty(ref corpusIndex, value);
                RaisePropertyChanged(nameof(CurrentCorpus));
            }
        }

        public IMvxCommand IncreaseEntranceFilterCommand { get; }

        public IMvxCommand DecreaseEntranceFilterCommand { get; }

        public IMvxCommand IncreaseCorpusFilterCommand { get; }

        public IMvxCommand DecreaseCorpusFilterCommand { get; }
        
        /// <summary>
        /// A new command is created on every read of this property.
        /// </summary>
        public IMvxAsyncCommand SortCmd
        {
            get
            {
                return new MvxAsyncCommand(GoToSort);
            }
        }

        public StoragesViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            _entrancesList = new List<string>();
            Items = new MvxObservableCollection<ComplexItemViewModel>();
            IncreaseEntranceFilterCommand = new MvxCommand(IncreaseEntranceFilter);
            DecreaseEntranceFilterCommand = new MvxCommand(DecreaseEntranceFilter);
            IncreaseCorpusFilterCommand = new MvxCommand(IncreaseCorpusFilter);
            DecreaseCorpusFilterCommand = new MvxCommand(DecreaseCorpusFilter);
        }

        public override void Prepare(StoragesNavigationArgs parameter)
        {
            _searchObjectsEntity = parameter.SearchObjectsEntity;
            // The request starts sorted by price ascending, matching _currentSort below so that
            // the caption and the request agree.
            _searchObjectsEntity.Sort = SortType.Price.ToRestString();
            _searchObjectsEntity.Sortd = "asc";
            _lifeBlocks = parameter.LifeBlocks.ToList();
            _selectedStorage = parameter.SelectedStorage;
            _currentSort = new SortItemViewModel(SortType.Price, "По цене", true, true);
            SortAscension = _currentSort.Ascension;
            SortText = _currentSort.ToTextPresentation();
            // The incoming LifeBlocks must contain a block whose id text equals the request's
            // first building id; that block's title becomes the starting corpus.
            CurrentCorpus = _lifeBlocks
                .FirstOrDefault(block => block.LifeBlockId == _searchObjectsEntity.BuildingIds.FirstOrDefault()
                    .ToString())
                .BlockTitle;
        }

        public override Task Initialize()
        {
            return LoadDataAsync();
        }

        /// <summary>
        /// On no connection the method clears Loading and returns with the previous data left
        /// in place.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            Loading = true;

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(Resources.AppStrings.NoInternetConnectionMessage);
                Loading = false;
                return;
            }

            // Block ids that do not parse as int are skipped. BlockTitle values must be unique
            // across blocks, because Dictionary.Add throws on a repeated key.
            _corpuses = new Dictionary<string, IEnumerable<ComplexItemViewModel>>();

            foreach (var lifeblock in _lifeBlocks)
            {
                if (int.TryParse(lifeblock.LifeBlockId, out var id))
                {
                    // Each search narrows the request to one building, and after the loop the
                    // request stays narrowed to the last parsed block.
                    _searchObjectsEntity.BuildingIds = new[] {id};
                    _corpuses.Add(lifeblock.BlockTitle,
                        ProduceViewModels(
                            await _searchObjectsManager.SearchObjectsEntranceListAsync(
                                _searchObjectsEntity), lifeblock));
                }
            }

            // CurrentCorpus must be one of the loaded titles, because ProduceEntrancesList indexes
            // the dictionary with it and throws KeyNotFoundException otherwise.
            ProduceEntrancesList();
            CurrentEntrance = _entrancesList.FirstOrDefault();
            CorpusIndex = _corpuses.Keys.ToList().IndexOf(CurrentCorpus);

            ApplyFilter();
            Loading = false;
        }

        private IEnumerable<ComplexItemViewModel> ProduceViewModels(List<EntranceLayoutListEntity> entrancesFlatList,
            LifeBlockEntity lifeBlockEntity)
        {
            // Each entrance group is flattened, and every flat in it becomes a storage item tagged
            // with PropertyType.Storage, BuildingType.New and its block.
            foreach (var group in entrancesFlatList)
            {
                foreach (var flat in group.Flats)
                {
                    yield return new ComplexItemViewModel(flat, lifeBlockEntity, PropertyType.Storage,
                        BuildingType.New);
                }
            }
        }

        private void ProduceEntrancesList()
        {
            _entrancesList.Clear();
            // GroupBy keeps one of each name and OrderBy sorts them as strings using the current
            // culture. Example: names "2", "1", "10", "2" become "1", "10", "2".
            _entrancesList.AddRange(_corpuses[CurrentCorpus]
                .Select(item => item.EntranceLayoutGroupEntity.EntranceName)
                .GroupBy(name => name, name => name).Select(group => group.Key).OrderBy(item=>item));
        }

        /// <summary>
        /// CorpusIndex must be in range before this runs: an empty corpus map throws on the index;
        /// an empty entrance list leaves no current entrance. Example: with 3 corpuses at index 2, only the left
        /// corpus arrow shows.
        /// </summary>
        private void ApplyFilter()
        {
            CurrentCorpus = _corpuses.Keys.ToArray()[CorpusIndex];
            ProduceEntrancesList();
            // ElementAtOrDefault returns null rather than throwing when EntrancePosition, which a
            // reload does not reset, lies beyond the refreshed list.
            CurrentEntrance = _entrancesList.ElementAtOrDefault(EntrancePosition);
            Items.Clear();
            // Items is get-only, so the same collection instance is cleared and refilled instead
            // of being replaced.
            Items.AddRange(_corpuses[CurrentCorpus].Where(item =>
                item.EntranceLayoutGroupEntity.EntranceName == CurrentEntrance));
            // Example: with 3 corpuses at index 0 only the right corpus arrow shows, and at index
            // 1 both show.
            LeftCorpusArrowVisible = CorpusIndex != 0;
            RightCorpusArrowVisible = CorpusIndex != _corpuses.Count - 1;
            LeftEnterArrowVisible = entrancePosition != 0;
            RightEnterArrowVisible = entrancePosition != _entrancesList.Count - 1;
        }

        async Task GoToSort()
        {
            // Screen type 1 tells SortViewModel which option set to load and which analytics
            // events to report.
            var sortNavigationArgs = new SortNavigationArgs
            {
                SelectedItem = _currentSort,
                SortType = 1
            };

            var selectedSortItem = await NavigationService
                .Navigate<SortViewModel, SortNavigationArgs, List<SortItemViewModel>>(sortNavigationArgs);
            
            // A null or empty result keeps the current sort. The request's sort fields and the
            // caption are still rewritten, and the data is reloaded.
            if (selectedSortItem != null && selectedSortItem.Count != 0)
            {
                _currentSort = selectedSortItem.FirstOrDefault();
                SortAscension = _currentSort.Ascension;
            }

            _searchObjectsEntity.Sort = _currentSort.Entity.ToRestString();
            _searchObjectsEntity.Sortd = SortAscension ? "asc" : "desc";
            SortText = _currentSort.ToTextPresentation();
            await LoadDataAsync();
        }

        private void DecreaseCorpusFilter()
        {
            // The guards keep CorpusIndex within 0 to count-1. Changing corpus resets the entrance
            // to the first one before ApplyFilter reads both indexes.
            if (corpusIndex <= 0) return;
            CorpusIndex--;
            EntrancePosition = 0;
            ApplyFilter();
        }

        private void IncreaseCorpusFilter()
        {
            if (corpusIndex >= _corpuses.Count - 1) return;
            CorpusIndex++;
            EntrancePosition = 0;
            ApplyFilter();
        }
        
        private void DecreaseEntranceFilter()
        {
            // Entrance steps stay within the current corpus's entrance list and leave the corpus
            // unchanged.
            if (entrancePosition <= 0) return;
            EntrancePosition--;
            ApplyFilter();
        }

        private void IncreaseEntranceFilter()
        {
            if (entrancePosition >= _entrancesList.Count - 1) return;
            EntrancePosition++;
            ApplyFilter();
        }
        
    }
}
