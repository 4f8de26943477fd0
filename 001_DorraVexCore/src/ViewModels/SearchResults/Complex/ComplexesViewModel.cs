/*
 * Drives a screen listing search results in grid, list and planning views, filtered by room type
 * and entrance. Prepare copies the navigation arguments and a default sort into the shared
 * searchObjectsEntity. Initialize then runs LoadDataAsync, which fetches three search results in
 * parallel, derives room types and entrance names, and caches the joined items in complexesItems
 * and the list items in listItems. Room, entrance and empty-floor changes go through ApplyFilter,
 * which rebuilds the entrance list and every bound collection from those caches without a network
 * call. The sort and status screens instead write into searchObjectsEntity and reload through
 * LoadDataCommand.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DorraVex.Core.Comparers;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Sort;
using DorraVex.Core.ViewModels.Statuses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    /// <summary>
    /// Prepare must run before Initialize: the load, sort and status paths all read
    /// searchObjectsEntity, and only Prepare assigns it.
    /// </summary>
    public class ComplexesViewModel : BasePageModel<ComplexesNavigationArgs>
    {
        #region Binding Props

        private readonly ISearchObjectsManager searchObjectsManager;
        private readonly IPreferencesProvider _preferencesProvider;

        /// <summary>
        /// Backing field for ViewType; Prepare assigns it directly so the restored preference is
        /// neither saved again nor raised.
        /// </summary>
        private ComplexesViewType viewType;

        /// <summary>
        /// Search request shared with the search manager; the sort key, direction and statuses are
        /// written into it before each reload.
        /// </summary>
        private SearchObjectsEntity searchObjectsEntity;

        private LifeBlockEntity lifeBlockEntity;

        private string title;

        /// <summary>
        /// Highest Floors value over all loaded flats; ProduceGridModeItems builds rows 1 to this
        /// number.
        /// </summary>
        private int floorMax;

        /// <summary>
        /// Flat passed in by the caller, possibly null; its FlatType preselects the room type after
        /// loading.
        /// </summary>
        private FlatParametersItemViewModel flat;
        private bool _flatgraphy;

        private Data.Enums.BuildingType _buildingType;

        /// <summary>
        /// Items built by joining floor groups with layout groups by Id; the grid and planning
        /// views filter these.
        /// </summary>
        private List<ComplexItemViewModel> complexesItems;
        /// <summary>
        /// Items built from the list search, one per flat; only the list view reads them.
        /// </summary>
        private List<ComplexItemViewModel> listItems;

        /// <summary>
        /// Held for the lifetime of the view model, because MvvmCross drops a subscription once its
        /// token is collected.
        /// </summary>
        private MvxSubscriptionToken _statusListChangedToken;

        /// <summary>
        /// Sort in force: set in Prepare, replaced by the sort screen or by choosing the planning
        /// view, and read by ProduceListModeItems.
        /// </summary>
        private SortItemViewModel _currentSort;

        public Data.Enums.BuildingType BuildingType
        {
            get => _buildingType;
            set => SetProperty(ref _buildingType, value);
        }

        public bool SortAscension
        {
            get => sortAscension;
            set => SetProperty(ref sortAscension, value);
        }

        public string SortText
        {
            get => sortText;
            set => SetProperty(ref sortText, value);
        }

        public bool SortEnabled
        {
            get => sortEnabled;
            set => SetProperty(ref sortEnabled, value);
        }

        public bool IsGridLayout => ViewType == ComplexesViewType.Grid;

        public bool LeftRoomArrowVisible
        {
            get => _leftRoomArrowVisible;
            set => SetProperty(ref _leftRoomArrowVisible, value);
        }

        public bool RightRoomArrowVisible
        {
            get => _rightRoomArrowVisible;
            set => SetProperty(ref _rightRoomArrowVisible, value);
        }

        public bool LeftEnterArrowVisible
        {
            get => _leftEnterArrowVisible;
            set => SetProperty(ref _leftEnterArrowVisible, value);
        }

        public bool RightEnterArrowVisible
        {
            get => _rightEnterArrowVisible;
            set => SetProperty(ref _rightEnterArrowVisible, value);
        }

        public bool ShowEmptyFloors
        {
            get => _showEmptyFloors;
            set => SetProperty(ref _showEmptyFloors, value);
        }

        private bool sortAscension;
        private string sortText;
        private bool sortEnabled;
        private bool _leftRoomArrowVisible;
        private bool _rightRoomArrowVisible;
        private bool _leftEnterArrowVisible;
        private bool _rightEnterArrowVisible;
        private bool _showEmptyFloors;

        public FilterPanelViewModel FilterPanelViewModel
        {
            get;
            private set;
        }

        #endregion

        #region InternalProperties

        /// <summary>
        /// Resolved from the IoC container on every read.
        /// </summary>
        private IMvxMessenger MvxMessenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        /// <summary>
        /// Starts with the single studio entry "C" so index 0 and the room title work before any
        /// data arrives; ProduceRoomsTypes replaces the contents after each load that returns room
        /// data.
        /// </summary>
        private List<string> RoomTypes = new List<string>
        {
            "C"
        };

        /// <summary>
        /// Entrance names for the current room type in display order; EntrancePosition indexes into
        /// it, and EntrancesList holds the same names for binding.
        /// </summary>
        private readonly List<string> _entrances = new List<string>();

        /// <summary>
        /// Screen types for SortNavigationArgs.SortType, by which the sort screen picks the keys it
        /// offers (3 drops the completion date, 5 the floor as well). Inside this class SortType
        /// names these; the sort keys are written Data.Enums.SortType.
        /// </summary>
        private static class SortType
        {
            public const int New = 3;
            public const int Planning = 5;
            public const int Commercial = 6;
        }

        #endregion

        /// <summary>
        /// Only wires up commands, empty collections and the status subscription; data arrives
        /// later through Prepare and Initialize.
        /// </summary>
        public ComplexesViewModel(
            ISearchObjectsManager searchObjectsManager,
            IPreferencesProvider preferencesProvider)
        {
            SelectViewTypeCommand = new SafeAsyncCommand(SelectViewTypeAsync);

            IncreaseEntranceFilterCommand = new MvxCommand(IncreaseEntranceFilter);
            DecreaseEntranceFilterCommand = new MvxCommand(DecreaseEntranceFilter);
            IncreaseRoomsCountFilterCommand = new MvxCommand(IncreaseRoomsCountFilter);
            DecreaseRoomsCountFilterCommand = new MvxCommand(DecreaseRoomsCountFilter);

            this.searchObjectsManager = searchObjectsManager;
            _preferencesProvider = preferencesProvider;

            complexesItems = new List<ComplexItemViewModel>();
            listItems = new List<ComplexItemViewModel>();

            LayoutItemsCollection = new MvxObservableCollection<ComplexItemViewModel>();
            FloorList = new MvxObservableCollection<ComplexFloorViewModel>();

            ListItemsCollection = new MvxObservableCollection<ComplexListFloorSectionItemViewModel>();
            GridItemsCollection = new MvxObservableCollection<ComplexGridFloorSectionItemViewModel>();
            EntrancesList = new MvxObservableCollection<string>();

            _statusListChangedToken = MvxMessenger.Subscribe<StatusListChangedMessage>(OnStatusListChanged);

            SortEnabled = true;

            // Restores the saved choice, so ProduceGridModeItems pads or skips floors without
            // items from the first build.
            ShowEmptyFloors = preferencesProvider.GetCheckmatesEmptyFloorsVisibilityState();
        }

        #region Properties

        public ISafeAsyncCommand SelectViewTypeCommand { get; }

        public IMvxCommand IncreaseEntranceFilterCommand { get; }

        public IMvxCommand DecreaseEntranceFilterCommand { get; }

        public IMvxCommand IncreaseRoomsCountFilterCommand { get; }

        public IMvxCommand DecreaseRoomsCountFilterCommand { get; }

        /// <summary>
        /// Expression-bodied, so each read of these command properties builds a new command
        /// instance.
        /// </summary>
        public IMvxAsyncCommand FiltersCmd => new MvxAsyncCommand(GoToFilters);

        public IMvxAsyncCommand StatusesCmd => new MvxAsyncCommand(GoToStatuses);

        public IMvxAsyncCommand SortCmd => new MvxAsyncCommand(GoToSort);

        public IMvxCommand ChangeEmptyFloorsVisibilityCmd => new MvxCommand(ChangeEmptyFloorsVisibility);

        private async Task GoToSort()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatview_list_btn_Sort");

            SortNavigationArgs navArgs = new SortNavigationArgs
            {
                SelectedItem = _currentSort
            };

            // The planning view takes precedence over building type; a New building shown in
            // planning view still gets screen type 5.
            if (ViewType == ComplexesViewType.Planning)
            {
                navArgs.SortType = SortType.Planning;
            }
            else if (BuildingType == Data.Enums.BuildingType.New)
            {
                navArgs.SortType = SortType.New;
            }
            else
            {
                navArgs.SortType = SortType.Commercial;
            }

            var sortItemVms = await NavigationService.Navigate<SortViewModel, SortNavigationArgs, List<SortItemViewModel>>(navArgs);

            // A null or empty result keeps the current sort, but the entity is still rewritten and
            // the data reloaded below.
            if (sortItemVms != null && sortItemVms.Count != 0)
            {
                // Only the first picked item is used, and its direction becomes SortAscension.
                _currentSort = sortItemVms.FirstOrDefault();
                SortAscension = _currentSort.Ascension;
            }

            // Written into the shared search entity so the searches return results in this order;
            // LoadDataCommand then refetches all three searches.
            searchObjectsEntity.Sort = _currentSort.Entity.ToRestString();
            searchObjectsEntity.Sortd = SortAscension ? "asc" : "desc";

            SortText = _currentSort.ToTextPresentation();

            LoadDataCommand.Execute(null);
        }

        private void ChangeEmptyFloorsVisibility()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_checkmatesView_icon_ShowLevels.");

            ShowEmptyFloors = !ShowEmptyFloors;

            // Reapplied so ProduceGridModeItems rebuilds the grid with or without rows for floors
            // that have no items; the new state is then saved and announced in an alert.
            ApplyFilter();
            _preferencesProvider.SetCheckmatesEmptyFloorsVisibilityState(ShowEmptyFloors);
            Dialog.Alert(ShowEmptyFloors ? "Отображение пустых этажей включено" : "Отображение пустых этажей выключено");
        }

        private async Task GoToFilters()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new TabNavigationMessage(this, 0));
            }
            else
            {
                await NavigateTo<MainViewModel>();
            }
        }

        private async Task GoToStatuses()
        {
            // Every status currently selected in the filter panel is passed in marked as selected,
            // so the status screen opens with that choice.
            var statuses = FilterPanelViewModel.GetSelectedStatusesTypes().Select(vm => new StatusItemViewModel(vm, true, "", "")).ToList();
            // Parsed as cond ? null : (entity?.Pereustupka ?? "1"): commercial searches send null,
            // others send the entity's value, or "1" when the entity or the value is null.
            var pereustupkaId = BuildingType == Data.Enums.BuildingType.Commercial ? null : searchObjectsEntity?.Pereustupka ?? "1";

            var sisEntity = new StatusNavigationArgs
            {
                SelectedStatuses = statuses,
                PereustupkaId = pereustupkaId
            };

            var statusesViewModels = await NavigationService.Navigate<StatusViewModel, StatusNavigationArgs, List<StatusItemViewModel>>(sisEntity);
            FilterPanelViewModel.SaveSelectedStatuses(statusesViewModels);

            // The reload passes searchObjectsEntity, whose Statuses OnStatusListChanged updates
            // when a StatusListChangedMessage arrives.
            LoadDataCommand.Execute(null);
        }

        /// <summary>
        /// Planning-view items, filled as a side effect of ProduceListModeItems.
        /// </summary>
        public MvxObservableCollection<ComplexItemViewModel> LayoutItemsCollection
        {
            get;
        }

        public MvxObservableCollection<ComplexListFloorSectionItemViewModel> ListItemsCollection
        {
            get;
        }

        /// <summary>
        /// Grid rows, top floor first, each padded to the same number of cells.
        /// </summary>
        public MvxObservableCollection<ComplexGridFloorSectionItemViewModel> GridItemsCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Floor labels aligned row for row with GridItemsCollection.
        /// </summary>
        public MvxObservableCollection<ComplexFloorViewModel> FloorList
        {
            get;
        }

        /// <summary>
        /// Bound entrance names. Normally the same list as _entrances, but after a load that
        /// returns early it keeps every entrance from ProduceEntrances.
        /// </summary>
        public MvxObservableCollection<string> EntrancesList
        {
            get;
            set;
        }

        public override string Title => title;

        public string FloorTitle => AppStrings.FloorString;

        public string ApartmentsTitle => AppStrings.ApartmentsString;

        public string EntranceTitle => Entrance;

        public string RoomTypeTitle => GetRoomTypeTitle();

        public string CurrentRoomType
        {
            get
            {
                // An index past the end falls back to the studio entry "C"; a negative index
                // yields null from ElementAtOrDefault.
                if (RoomTypes.Count - 1 < roomTypeIndex)
                {
                    return "C";
                }

                return RoomTypes.ElementAtOrDefault(roomTypeIndex);
            }
        }

        public bool IsCollectionTitleVisible => IsListViewVisible || IsGridViewVisible;

        public bool IsListViewVisible => ViewType == ComplexesViewType.List
                                      && ListItemsCollection.Any();

        public bool IsGridViewVisible => ViewType == ComplexesViewType.Grid
                                      && GridItemsCollection.Any();

        public bool IsPlanningViewVisible => ViewType == ComplexesViewType.Planning
                                          && LayoutItemsCollection.Any();

        /// <summary>
        /// The room-count switcher shows for New buildings except while the grid view has rows.
        /// </summary>
        public bool IsRoomCountViewVisible => IsGridViewVisible == false
                                           && BuildingType == Data.Enums.BuildingType.New;

        #endregion

        #region Operations

        public ComplexesViewType ViewType
        {
            get => viewType;
            set
            {
                // Assigning the current value does nothing. A change is saved to preferences and
                // every property derived from the view type is raised; the collections are not
                // rebuilt, because ApplyFilter already fills all three.
                if (viewType == value)
                {
                    return;
                }

                viewType = value;
                _preferencesProvider.SaveСomplexesViewType(viewType);
                RaisePropertyChanged(nameof(ViewType));
                RaisePropertyChanged(nameof(IsGridLayout));
                RaisePropertyChanged(nameof(FlatsInEntranceCount));
                RaiseCollectionVisibilityProperties();
            }
        }

        public string Entrance
        {
            get
            {
                // Returns an empty string when the position is past the end, including when no
                // entrances are known; the item filters then match only flats whose entrance name
                // is empty.
                if (_entrances.Count - 1 < entrancePosition)
                {
                    return "";
                }
                return _entrances.ElementAt(entrancePosition);
            }
        }

        public string FlatsInEntranceCount
        {
            // Counts what the active view shows and wraps the GetFlatForm text in parentheses.
            get
            {
                if (ViewType == ComplexesViewType.List)
                {
                    // The list view shows nothing when it is empty, while the grid and planning
                    // views always show a count, even zero.
                    if (ListItemsCollection.Count() == 0)
                    {
                        return "";
                    }

                    return "(" + PropertyEndingsTitleHelper.GetFlatForm(ListItemsCollection.Count()) + ")";
                }

                if (ViewType == ComplexesViewType.Grid)
                {
                    // The exact type check leaves out the EmptyFeedItemViewModel cells that
                    // ProduceGridModeItems pads rows with, so a row [flat, empty, flat] counts 2.
                    return "(" + PropertyEndingsTitleHelper.GetFlatForm(
                        GridItemsCollection.SelectMany(item => item.SectionItemsCollection)
                            .Where(cell => cell.GetType() == typeof(ComplexItemViewModel)).Count()) + ")";
                }

                // The planning view counts every flat inside each layout item, so one item with
                // three flats counts 3.
                return "(" + PropertyEndingsTitleHelper.GetFlatForm(
                    LayoutItemsCollection.SelectMany(item => item.EntranceLayoutGroupEntity.Flats).Count()) + ")";
            }
        }

        private int entrancePosition;
        private int roomTypeIndex;

        public int EntrancePosition
        {
            get => entrancePosition;
            set
            {
                SetProperty(ref entrancePosition, value);
                // Raised by hand because EntranceTitle reads Entrance, which depends on this
                // position.
                RaisePropertyChanged(nameof(EntranceTitle));
            }
        }

        public int RoomTypeIndex
        {
            get => roomTypeIndex;
            set
            {
                SetProperty(ref roomTypeIndex, value);
                RaisePropertyChanged(nameof(RoomTypeTitle));
            }
        }

        #endregion

        public override async Task Initialize()
        {
            // Runs after Prepare, so searchObjectsEntity and the sort are set before the first
            // load.
            await base.Initialize();

            await LoadDataCommand.ExecuteAsync();
        }

        public override void Prepare(ComplexesNavigationArgs parameter)
        {
            // Rebuilt from the incoming entity, block and title, with false as the last argument;
            // Flat and Flatgraphy are not carried into it.
            SaveBundle = new ComplexesNavigationArgs(parameter.SearchObjectsEntity, parameter.LifeBlockEntity, parameter.Title, false);

            searchObjectsEntity = parameter.SearchObjectsEntity;
            lifeBlockEntity = parameter.LifeBlockEntity;
            title = parameter.Title;
            flat = parameter.Flat;
            _flatgraphy = parameter.Flatgraphy;

            BuildingType = searchObjectsEntity.BuildingType;

            // New buildings default to ascending floor order and all others to ascending price;
            // the entity gets the matching sort key and "asc".
            if (BuildingType == Data.Enums.BuildingType.New)
            {
                _currentSort = new SortItemViewModel(Data.Enums.SortType.Floor, "По этажам", true, true);
            }
            else
            {
                _currentSort = new SortItemViewModel(Data.Enums.SortType.Price, "По цене", true, true);
            }

            SortAscension = _currentSort.Ascension;

            searchObjectsEntity.Sort = _currentSort.Entity.ToRestString();
            searchObjectsEntity.Sortd = "asc";
            SortText = _currentSort.ToTextPresentation();

            Subtitle = parameter.LifeBlockEntity.ComplexTitle;

            // Commercial objects are always shown as a list, while other types restore the saved
            // view type. The field is set directly, so nothing is saved or raised.
            viewType = BuildingType == Data.Enums.BuildingType.Commercial ? ComplexesViewType.List : _preferencesProvider.GetСomplexesViewType();
            FilterPanelViewModel = new FilterPanelViewModel(searchObjectsEntity.BuildingType);
        }

        public override async Task LoadDataAsync()
        {
            // Returns before Loading is set, so no loading indicator is left on without a
            // connection.
            if (Connectivity.NetworkAccess.HasConnection() == false)
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                return;
            }

            Loading = true;

            // The three searches start at once, each with 0 and int.MaxValue and a flag for
            // commercial objects, and are awaited together below.
            var getPlanningSearchResultTask =
                searchObjectsManager.SearchObjectsEntranceFloorAsync(searchObjectsEntity, 0, int.MaxValue,
                    BuildingType == Data.Enums.BuildingType.Commercial);

            var getLayoutSearchResultTask =
               searchObjectsManager.SearchObjectsEntranceLayoutAsync(searchObjectsEntity, 0, int.MaxValue,
                   BuildingType == Data.Enums.BuildingType.Commercial);

            var getListSearchResultTask =
                searchObjectsManager.SearchObjectsEntranceListAsync(searchObjectsEntity, 0, int.MaxValue,
                    BuildingType == Data.Enums.BuildingType.Commercial);

            try
            {
                // If a search fails, await rethrows its exception. Only ArgumentNullException is
                // caught below; other exceptions propagate after finally resets Loading.
                await Task.WhenAll(getPlanningSearchResultTask, getLayoutSearchResultTask, getListSearchResultTask);


                // Room types and entrance names are derived from the raw results first, so
                // RoomTypes is current when the preselection below runs.
                ProduceRoomsTypes(getPlanningSearchResultTask.Result);
                ProduceEntrances(getLayoutSearchResultTask.Result);

                // Both are lazy iterators, so each enumeration below builds fresh
                // ComplexItemViewModel instances.
                var items = ProduceViewModels(getPlanningSearchResultTask.Result, getLayoutSearchResultTask.Result);
                var itemsList = ProduceViewModelsForList(getListSearchResultTask.Result);

                // If either result has no items, the cached lists, floorMax and the bound
                // collections keep their previous contents and only Loading is reset.
                if (items.IsNullOrEmpty() || itemsList.IsNullOrEmpty())
                {
                    return;
                }

                IEnumerable<EntranceLayoutFloorEntity> flats = items?.SelectMany(vm => vm.EntranceLayoutGroupEntity.Flats);
                // Maximum of Floors over every flat; for example, flats reporting 9 and 12 give 12
                // grid rows.
                floorMax = flats.Max(flat => flat.Floors);

                complexesItems.Clear();
                complexesItems.AddRange(items);
                listItems.Clear();
                listItems.AddRange(itemsList);

                // Without a passed-in flat, the first room type is chosen, which is the studio
                // entry when present because ProduceRoomsTypes puts "C" first. With a flat, the
                // first entry starting with the flat type's integer value is chosen; value 2
                // matches "2к".
                var roomType = flat is null ? RoomTypes.FirstOrDefault() : RoomTypes.FirstOrDefault(rt => rt.StartsWith(((int)flat.FlatType).ToString(), StringComparison.Ordinal));

                // With no match the current index is kept, clamped to the last entry in case
                // RoomTypes got shorter.
                if (string.IsNullOrEmpty(roomType))
                {
                    if (RoomTypeIndex >= RoomTypes.Count())
                    {
                        RoomTypeIndex = RoomTypes.Count() - 1;
                    }

                    ApplyFilter();

                    return;
                }

                int roomTypePosition = RoomTypes.IndexOf(roomType);
                if (roomTypePosition > RoomTypes.Count - 1)
                {
                    ApplyFilter();
                    return;
                }

                // Set before ApplyFilter, so both the filter and the room title use the
                // preselected type.
                RoomTypeIndex = roomTypePosition;

                ApplyFilter();
            }
            catch (ArgumentNullException e)
            {
                await Dialog.CloseWithAlert(
                    AppResources.UnfortunatelyNotFound,
                    GoToStatuses);
            }
            finally
            {
                // Runs on success, early return and error alike, so the loading indicator is
                // cleared once a load has started.
                Loading = false;
            }
        }

        private void RebuildEntrancesFilter(IEnumerable<ComplexItemViewModel> complexes)
        {
            // Each entrance name among the given items' flats appears once, ordered by
            // NaturalSortComparer.
            IOrderedEnumerable<string> entrancesNames = complexes
                    .Select(complex => complex.EntranceLayoutGroupEntity)
                    .SelectMany(entity => entity.Flats)
                    .Select(flat => flat.EntranceName)
                .GroupBy(entranceName => entranceName)
                .Select(group => group.Key)
                .OrderBy(name => name, new NaturalSortComparer(true));

            EntrancesList.Clear();
            EntrancesList.AddRange(entrancesNames);
            _entrances.Clear();
            _entrances.AddRange(entrancesNames);
            // Keeps the current position while it is still in range and otherwise resets it to 0;
            // position 3 with only two entrances becomes 0.
            EntrancePosition = entrancePosition <= _entrances.Count - 1 ? entrancePosition : 0;
        }

        private async Task SelectViewTypeAsync()
        {
            if (_flatgraphy)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatgraphy_icon_ShowMap");
            }

            var navigationItems = new List<SelectComplexesViewTypeItemViewModel>
            {
              new SelectComplexesViewTypeItemViewModel(ViewType, true)
            };

            // The current view type goes in as the selected entry, and only the first returned
            // entry is used.
            var selectedSearchMode = (await NavigationService.Navigate<SelectComplexesViewTypeViewModel, List<SelectComplexesViewTypeItemViewModel>, List<SelectComplexesViewTypeItemViewModel>>(navigationItems))
                .FirstOrDefault();

            //применяем только если пользователь сделал выбор, а не нажал назад (null)
            if (selectedSearchMode.IsNotNull())
            {
                ViewType = selectedSearchMode.ComplexesViewType;

                // Grid view disables sorting; list and planning views enable it.
                switch (selectedSearchMode.ComplexesViewType)
                {
                    case ComplexesViewType.Grid:
                        SortEnabled = false;
                        Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_selectflatview_chekmates");
                        break;
                    case ComplexesViewType.List:
                        SortEnabled = true;
                        Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_selectflatview_list");
                        break;
                    case ComplexesViewType.Planning:
                        SortEnabled = true;
                        // Switching to planning resets the sort to ascending price and reloads,
                        // since ProduceListModeItems reorders planning items only by price or
                        // area.
                        _currentSort = _currentSort = new SortItemViewModel(Data.Enums.SortType.Price, "По цене", true, true);
                        SortAscension = _currentSort.Ascension;

                        searchObjectsEntity.Sort = _currentSort.Entity.ToRestString();
                        searchObjectsEntity.Sortd = SortAscension ? "asc" : "desc";
                        SortText = _currentSort.ToTextPresentation();

                        LoadDataCommand.Execute(null);

                        Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_selectflatview_plannings");

                        break;
                    default:
                        break;
                }
            }
        }

        private void DecreaseRoomsCountFilter()
        {
            // The guard stops at the first entry. Changing room type returns to the first entrance
            // before refiltering, because the entrance list is rebuilt for the new room type.
            if (roomTypeIndex > 0)
            {
                RoomTypeIndex--;

                EntrancePosition = 0;

                ApplyFilter();
            }
        }

        private void IncreaseRoomsCountFilter()
        {
            // Stops at the last entry, which keeps RoomTypeIndex a valid index for ApplyFilter.
            if (roomTypeIndex < RoomTypes.Count - 1)
            {
                RoomTypeIndex++;

                EntrancePosition = 0;

                ApplyFilter();
            }
        }

        private void DecreaseEntranceFilter()
        {
            if (entrancePosition > 0)
            {
                EntrancePosition--;
                ApplyFilter();
            }
        }

        private void IncreaseEntranceFilter()
        {
            // Stops at the last entrance; with no entrances the check 0 < -1 fails and nothing
            // happens.
            if (entrancePosition < _entrances.Count - 1)
            {
                EntrancePosition++;
                ApplyFilter();
            }
        }

        /// <summary>
        /// Recomputes everything that depends on room type, entrance and ShowEmptyFloors from the
        /// cached items.
        /// </summary>
        private void ApplyFilter()
        {
            // ElementAt throws if RoomTypeIndex is outside RoomTypes, so every caller keeps the
            // index in range.
            string room = RoomTypes.ElementAt(RoomTypeIndex);
            var filteredRoom = complexesItems
                .Where(complexItem => complexItem.RoomType == room)
                .ToList();

            // Entrances are rebuilt first, so Entrance, which both producers below read, names an
            // entrance that has flats of this room type.
            RebuildEntrancesFilter(filteredRoom);

            // This local listItems shadows the field that ProduceListModeItems reads.
            // ProduceListModeItems is an iterator, so its body, including the
            // LayoutItemsCollection refresh, runs only when ListItemsCollection.AddRange
            // enumerates it below.
            var listItems = ProduceListModeItems();
            var gridItems = ProduceGridModeItems();

            ListItemsCollection.Clear();
            ListItemsCollection.AddRange(listItems);
            GridItemsCollection.Clear();
            GridItemsCollection.AddRange(gridItems);

            // Arrows hide at the ends: with three room types and index 2, only the left room arrow
            // shows.
            LeftRoomArrowVisible = RoomTypeIndex != 0;
            RightRoomArrowVisible = (RoomTypeIndex == RoomTypes.Count - 1) == false;
            LeftEnterArrowVisible = entrancePosition != 0;
            RightEnterArrowVisible = (entrancePosition == _entrances.Count - 1) == false;

            RaiseCollectionVisibilityProperties();
            RaisePropertyChanged(nameof(FlatsInEntranceCount));
        }

        /// <summary>
        /// Pairs each floor group with the layout group of the same Id. Floor groups without a
        /// match are skipped, and when several layouts share an Id the first is used.
        /// </summary>
        private IEnumerable<ComplexItemViewModel> ProduceViewModels(List<EntranceFloorGroupEntity> floorGroup, List<EntranceLayoutGroupEntity> layoutGroup)
        {
            foreach (var floorItem in floorGroup)
            {
                var layoutGroupEntity = layoutGroup.FirstOrDefault(layout => layout.Id == floorItem.Id);

                if (layoutGroupEntity.IsNotNull())
                {
                    yield return new ComplexItemViewModel(floorItem, layoutGroupEntity, lifeBlockEntity, BuildingType);
                }
            }

        }

        /// <summary>
        /// Yields one item per flat across all list groups, each typed as PropertyType.Flat.
        /// </summary>
        private IEnumerable<ComplexItemViewModel> ProduceViewModelsForList(List<EntranceLayoutListEntity> entrancesFlatList)
        {
            foreach (var groupEntity in entrancesFlatList)
            {
                foreach (var entranceFlat in groupEntity.Flats)
                {
                    yield return new ComplexItemViewModel(entranceFlat, lifeBlockEntity, PropertyType.Flat, BuildingType);
                }
            }

        }

        private IEnumerable<ComplexListFloorSectionItemViewModel> ProduceListModeItems()
        {
            var roomType = RoomTypes.ElementAt(RoomTypeIndex);

            // List items match on room type and the layout entity's own EntranceName, while
            // planning items match when any of their flats is in the entrance.
            var itemsForListVm = listItems
                .Where(complexItem => complexItem.RoomType == roomType && complexItem.EntranceLayoutGroupEntity.EntranceName == Entrance)
                .ToList();

            var filteredByEntranceAndRoomType = complexesItems
                .Where(complexItem => complexItem.RoomType == roomType
                                   && complexItem.EntranceLayoutGroupEntity.Flats.Any(flat => flat.EntranceName == Entrance))
                .ToList();

            // Only the planning view is reordered here, and only for price or area keys; every
            // other sort keeps the order the search returned.
            if (ViewType == ComplexesViewType.Planning && _currentSort.Entity == Data.Enums.SortType.Price)
            {
                filteredByEntranceAndRoomType = _currentSort.Ascension ? filteredByEntranceAndRoomType.OrderBy(planningItem => planningItem.TotalCost).ToList() : filteredByEntranceAndRoomType.OrderByDescending(planningItem => planningItem.TotalCost).ToList();
            }
            else if (ViewType == ComplexesViewType.Planning && _currentSort.Entity == Data.Enums.SortType.Area)
            {
                filteredByEntranceAndRoomType = _currentSort.Ascension ? filteredByEntranceAndRoomType.OrderBy(planningItem => planningItem.AreaAll).ToList() : filteredByEntranceAndRoomType.OrderByDescending(planningItem => planningItem.AreaAll).ToList();
            }

            LayoutItemsCollection.Clear();
            LayoutItemsCollection.AddRange(filteredByEntranceAndRoomType);

            foreach (var itemVm in itemsForListVm)
            {
                // FloorId must parse as an integer, otherwise int.Parse throws.
                yield return new ComplexListFloorSectionItemViewModel(itemVm, int.Parse(itemVm.EntranceFloorGroupEntity.FloorId));
            }

        }

        /// <summary>
        /// Builds the grid for the current entrance in two passes: one row per floor from 1 to
        /// floorMax, then each row padded to a common width. Room type is not filtered here, so the
        /// grid shows every room type in the entrance.
        /// </summary>
        private List<ComplexGridFloorSectionItemViewModel> ProduceGridModeItems()
        {
            var resultItems = new List<ComplexGridFloorSectionItemViewModel>();
            var filteredByEntrance = complexesItems
                .Where(complexItem => complexItem.EntranceLayoutGroupEntity.Flats.Any(flat => flat.EntranceName == Entrance));

            List<ComplexFloorViewModel> floors = new List<ComplexFloorViewModel>();

            // Widest FloorPositionInt seen on any floor, never less than 1.
            int maxFlatPosition = 1;

            for (var j = 1; j <= floorMax; j++)
            {
                // An item whose flats span several floors appears in the row of each of those
                // floors.
                var floorItems = filteredByEntrance
                    .Where(vm => vm.EntranceLayoutGroupEntity.Flats.Any(flat => flat.Floor == j))
                    .ToList();

                if (floorItems.IsNull())
                {
                    continue;
                }

                if (floorItems.Any())
                {
                    int maxFlatPositionCurrentFloor = floorItems.Max(t => t.FloorPositionInt);

                    if (maxFlatPositionCurrentFloor > maxFlatPosition)
                    {
                        maxFlatPosition = maxFlatPositionCurrentFloor;
                    }
                }

                // A floor without items gets an empty row only when ShowEmptyFloors is set, and
                // FloorList gets a label for each row kept.
                if (floorItems.Any() || ShowEmptyFloors) 
                { 
                    resultItems.Add(new ComplexGridFloorSectionItemViewModel(floorItems, j, Entrance));
                    floors.Add(new ComplexFloorViewModel(j));
                }
            }

            var itemVms2 = new List<ComplexGridFloorSectionItemViewModel>();
            foreach (var floor in resultItems)
            {
                var sectionItems = new List<ComplexItemViewModel>();
                // Column j holds the item whose FloorPositionInt is j, or else an
                // EmptyFeedItemViewModel placeholder. Positions 1 and 3 with maxFlatPosition 4
                // give [item, empty, item, empty]; positions outside 1 to the maximum are dropped,
                // and of duplicates only the first is kept.
                for (var j = 1; j <= maxFlatPosition; j++)
                {
                    var vm = floor.SectionItemsCollection.FirstOrDefault(t => t.FloorPositionInt == j);
                    var itemVm = vm.IsNull() ? new EmptyFeedItemViewModel() : vm;

                    sectionItems.Add(itemVm);
                }
                var itemVm2 = new ComplexGridFloorSectionItemViewModel(sectionItems, floor.Floor, Entrance);
                itemVms2.Add(itemVm2);
            }

            // Reversed so the top floor comes first; FloorList is reversed the same way so the two
            // stay aligned.
            itemVms2.Reverse();
            floors.Reverse();

            FloorList.Clear();
            FloorList.AddRange(floors);

            return itemVms2;
        }

        private string GetRoomTypeTitle()
        {
            // The studio entry "C" maps to its own string; otherwise the first character, the
            // digit before "к", fills RoomsShortFormat, so "3к" gives '3'.
            if (CurrentRoomType == "C")
            {
                return AppStrings.StudioString;
            }

            char numberOfRoom = CurrentRoomType.ToCharArray().FirstOrDefault();
            return string.Format(AppStrings.RoomsShortFormat, numberOfRoom);
        }

        private void RaiseCollectionVisibilityProperties()
        {
            // Raised together because each flag depends on both ViewType and its own collection's
            // contents.
            RaisePropertyChanged(nameof(IsListViewVisible));
            RaisePropertyChanged(nameof(IsGridViewVisible));
            RaisePropertyChanged(nameof(IsPlanningViewVisible));
            RaisePropertyChanged(nameof(IsCollectionTitleVisible));
        }

        private void ProduceRoomsTypes(List<EntranceFloorGroupEntity> entities)
        {
            // A null or empty result leaves the previous list in place.
            if (entities.IsNullOrEmpty())
            {
                return;
            }

            // Takes the first character of each RoomType, keeps each once and sorts them, appends
            // "к" to entries IsNumeric accepts, then moves "C" to the front with a stable sort on
            // a bool. For example "2", "C" and "1" become "C", "1к", "2к".
            List<string> roomTypesNames = entities
                .Select(entity => entity.RoomType.First().ToString())
                .GroupBy(room => room)
                .Select(group => group.Key)
                .OrderBy(room => room)
                .Select(room => room.IsNumeric() ? room + "к" : room)
                .OrderByDescending(x => x == "C")
                .ToList();

            RoomTypes.Clear();
            RoomTypes.AddRange(roomTypesNames);
        }

        private void ProduceEntrances(List<EntranceLayoutGroupEntity> entities)
        {
            if (entities.IsNullOrEmpty())
            {
                return;
            }

            // Fills only EntrancesList, in default string order; ApplyFilter replaces it with the
            // room-type-filtered, naturally sorted list whenever the load gets that far.
            var entrancesNames = entities
                    .SelectMany(entity => entity.Flats)
                    .Select(flat => flat.EntranceName)
                .GroupBy(entranceName => entranceName)
                .Select(group => group.Key)
                .OrderBy(name => name);

            EntrancesList.Clear();
            EntrancesList.AddRange(entrancesNames);
        }

        private void OnStatusListChanged(StatusListChangedMessage obj)
        {
            // Only updates the search entity, so the new statuses take effect on the next load.
            searchObjectsEntity.Statuses = obj.StatusTypes.Select(type => type.ToIntId()).ToList();
        }
    }
}
