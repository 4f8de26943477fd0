/*
 * Shows the buildings of one residential complex and lets the user expand each building into its
 * detail rows. Prepare stores the navigation arguments, and LoadDataAsync fetches up to 100 blocks
 * through the manager method that matches the property type. It then sorts the blocks and fills
 * Items with one LifeBlockItemViewModel per block. Each block gets callbacks that insert or remove
 * its FlatBlockViewModel rows directly after it in the same flat Items list, and a running row
 * count decides the expand-all label. A messenger subscription rewrites the status filter and
 * flags a reload that ViewAppeared performs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DorraVex.Core.Comparers;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Storages;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchApartments;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Core.ViewModels.SearchResults.Storage;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Search
{
    public class ResultsBuildingViewModel : BasePageModel<ResultsBuildingNavigationArgs>
    {
        /// <summary>
        /// Callbacks handed to every LifeBlockItemViewModel so that it can add or remove its own
        /// detail rows in this view model's Items list. The hide callback receives the entity so
        /// that the number of rows to remove can be taken from its FlatsParams.
        /// </summary>
        public delegate Task HideSectionDetailsAsync(LifeBlockEntity building, LifeBlockItemViewModel lifeBlock);

        public delegate Task NavigateToStoragesAsync(FlatParametersItemViewModel flat,
            SearchObjectsEntity searchObjectsEntity);

        public delegate Task
            ShowSectionDetailsAsync(List<FlatBlockViewModel> flatBlocks, LifeBlockItemViewModel lifeBlock);

        private readonly ISearchObjectsManager _searchObjectsManager;

        /// <summary>
        /// True when every entry in Items is counted in _expadedItems. ExpandButtonTitle and
        /// OnExpand read it.
        /// </summary>
        private bool _allExpanded;

        private LifeBlockSimpleEntity _complexEntity;

        private ICommand _expandAllCommand;
        /// <summary>
        /// Sum, over the expanded blocks, of their inserted rows plus the block row itself. For
        /// example, expanding the only block with 3 flat blocks adds 4; Items then holds 4 entries,
        /// so _allExpanded becomes true.
        /// </summary>
        private int _expadedItems;

        private IMvxCommand _lcDescriptionCommand;

        private BuildingType _buildingType;
        private PropertyType _propertyType;
        private SearchObjectsEntity _searchObjectsEntity;

        /// <summary>
        /// Kept in a field because an MvvmCross messenger subscription lasts only while its token
        /// is referenced.
        /// </summary>
        private MvxSubscriptionToken _statusListChangedToken;

        /// <summary>
        /// Set by OnStatusListChanged and read in ViewAppeared, so a filter change is applied when
        /// the page is shown again.
        /// </summary>
        private bool _updateRequired;

        public ResultsBuildingViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            Items = new MvxObservableCollection<IBuildingItem>();
            _statusListChangedToken = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<StatusListChangedMessage>(OnStatusListChanged);
        }

        /// <summary>
        /// This and the other complex properties read _complexEntity, so they need Prepare to have
        /// run first.
        /// </summary>
        public override string Title => _complexEntity.Title;

        public MvxObservableCollection<IBuildingItem> Items { get; }

        public string Image => _complexEntity.Image;

        public string DeveloperHeader => _complexEntity.DevHeader;

        public string ComplexTitle => _complexEntity.Title;

        public string AreaName => _complexEntity.AreaName;

        public string SubwayStationName => _complexEntity.SubwayStationName;

        /// <summary>
        /// Joins the distance and movement text with a single space between them.
        /// </summary>
        public string SubwayDistancePresentation => SubwayDistance + " " + MovementItem;

        public string SubwayDistance => _complexEntity.SubwayDistance;

        public string MovementItem => _complexEntity.MovementItem;

        public string MovementTypeName => _complexEntity.MovementTypeName;

        public string CompletionType => _complexEntity.CompletionType;

        /// <summary>
        /// Formats the minimum cost with ToCostMlnString and wraps it in a fixed prefix and suffix.
        /// </summary>
        public string CostMin => "от" + _complexEntity.CostMin.ToCostMlnString() + " млн";

        /// <summary>
        /// New-building flats use the flat form plus the on-sale suffix, while other flats use the
        /// placement form with no suffix. Parking uses the place form. Any other property type
        /// falls through to the storage form.
        /// </summary>
        public string CountInSale
        {
            get
            {
                if (_propertyType == PropertyType.Flat)
                {
                    if (_buildingType == BuildingType.New)
                    {
                        return PropertyEndingsTitleHelper.GetFlatForm(_complexEntity.Count) + " в продаже";
                    }

                    return PropertyEndingsTitleHelper.GetPlacementForm(_complexEntity.Count);
                }

                if (_propertyType == PropertyType.Parking)
                {
                    return PropertyEndingsTitleHelper.GetPlaceForm(_complexEntity.Count) + " в продаже";
                }

                return PropertyEndingsTitleHelper.GetStorageForm(_complexEntity.Count) + " в продаже";
            }
        }

        public string ExpandButtonTitle
        {
            get { return !_allExpanded ? "Развернуть всё" : "Свернуть всё"; }
        }

        /// <summary>
        /// Needs a non-empty station name and a distance string that is not exactly "0".
        /// </summary>
        public bool BindedToMetro => SubwayStationName.IsNotNullNorEmpty() && SubwayDistance != "0";

        public ICommand ExpandAllCommand
        {
            // Created on first access and cached after that; the same caching applies to
            // LCDescriptionCommand.
            get { return _expandAllCommand = _expandAllCommand ?? new MvxCommand(OnExpand); }
        }

        public IMvxCommand LCDescriptionCommand
        {
            get
            {
                return _lcDescriptionCommand =
                    _lcDescriptionCommand ?? new MvxAsyncCommand(OnDescriptionClick);
            }
        }

        public override async Task LoadDataAsync()
        {
            // With no network, the page closes behind an alert and nothing is loaded.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return;
            }
            
            Loading = true;

            ListViewSearchResultObjectsEntity searchResult = null;

            // Three separate checks, each fetching offset 0 with page size 100. A property type
            // outside these three leaves searchResult null, which leads to the not-found alert.
            if (_propertyType == PropertyType.Flat)
            {
                searchResult = await _searchObjectsManager.SearchObjectsListAsync(_searchObjectsEntity, 0, 100,
                    default, _buildingType);
            }

            if (_propertyType == PropertyType.Parking)
            {
                searchResult =
                    await _searchObjectsManager.SearchObjectsParkingListAsync(_searchObjectsEntity, 0, 100,
                        default);
            }

            if (_propertyType == PropertyType.Storage)
            {
                searchResult =
                    await _searchObjectsManager.SearchObjectsStorageListAsync(_searchObjectsEntity, 0, 100,
                        default);
            }

            Loading = false;

            // The alert does not return early. A non-null but empty list still reaches the block
            // below and clears Items.
            if (searchResult?.Objects == null || searchResult?.Objects.Count == 0)
            {
                await Dialog.CloseWithAlert(AppResources.UnfortunatelyNotFound, CloseAsync);
            }

            if (searchResult?.Objects != null)
            {
                // Sorting happens before the view models are built, so the order of the block rows
                // in Items follows this order.
                searchResult.Objects = searchResult.Objects.OrderBy(item => item.BlockTitleShort,
                    new NaturalSortComparer(true)).ToList();
                foreach (var item in searchResult.Objects)
                {
                    // A block with any flat keeps its type. Otherwise the first entry's type is
                    // copied onto the block when it is parking or storage. First throws on an
                    // empty FlatsParams.
                    var hasFlats = item.FlatsParams.Any(flat => flat.PropertyType == PropertyType.Flat);
                    var firstType = item.FlatsParams.First().PropertyType;

                    if (hasFlats)
                        continue;
                    if (firstType == PropertyType.Parking)
                        item.PropertyType = PropertyType.Parking;
                    if (firstType == PropertyType.Storage)
                        item.PropertyType = PropertyType.Storage;
                }

                // Earlier detail rows are discarded along with everything else, so the expansion
                // counters restart at zero and the label is refreshed.
                Items.Clear();
                _expadedItems = 0;
                _allExpanded = false;
                await RaisePropertyChanged(nameof(ExpandButtonTitle));
                Items.AddRange(searchResult.Objects.Select(x => new LifeBlockItemViewModel(x, ShowSectionDetailsAsyncMethod,
                    HideSectionDetailsAsyncMethod, NavigateToStoragesAsyncMethod, _searchObjectsEntity)));
            }
        }

        private async Task ShowSectionDetailsAsyncMethod(List<FlatBlockViewModel> flatBlocks,
            LifeBlockItemViewModel lifeBlock)
        {
            // Each flat block goes right after the previous one, so they appear in list order
            // under their block row. The count adds one more for the block row itself.
            var index = Items.IndexOf(lifeBlock);

            foreach (var flatBlock in flatBlocks)
            {
                index++;
                Items.Insert(index, flatBlock);
            }

            _expadedItems += flatBlocks.Count + 1;
            _allExpanded = Items.Count() == _expadedItems;
            await RaisePropertyChanged(nameof(ExpandButtonTitle));
        }

        private async Task HideSectionDetailsAsyncMethod(LifeBlockEntity building, LifeBlockItemViewModel lifeBlock)
        {
            // Removing at the same index repeatedly lets the following rows shift into place. The
            // number of removals is taken from FlatsParams, not from the rows that were inserted.
            var index = Items.IndexOf(lifeBlock);
            index++;

            foreach (var flat in building.FlatsParams)
            {
                Items.RemoveAt(index);
            }

            // Reverses the addition made when the block was expanded, provided FlatsParams.Count()
            // matches the rows inserted then.
            _expadedItems -= building.FlatsParams.Count() + 1;
            _allExpanded = Items.Count() == _expadedItems;
            await RaisePropertyChanged(nameof(ExpandButtonTitle));
        }

        private async Task NavigateToStoragesAsyncMethod(FlatParametersItemViewModel flat,
            SearchObjectsEntity searchObjectsEntity)
        {
            // Detail rows cast to null and are filtered out, leaving only block entities. The
            // query is deferred, so it reads Items at whatever time it is enumerated.
            var storagesNavigationArgs = new StoragesNavigationArgs
            {
                SelectedStorage = flat,
                SearchObjectsEntity = searchObjectsEntity,
                LifeBlocks = Items.Select(item => (item as LifeBlockItemViewModel)?.Entity).Where(i => i.IsNotNull())
            };

            await NavigateTo<StoragesViewModel, StoragesNavigationArgs>(storagesNavigationArgs);
        }

        /// <summary>
        /// Ignored while loading. It sets the flag first, then calls Expand or Hide on every entry.
        /// Items.Count() is re-read on each pass of the loop. The final property-changed call is
        /// not awaited.
        /// </summary>
        private void OnExpand()
        {
            if (Loading)
                return;

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descWholeBuilding_btn_ExpandAll");

            if (!_allExpanded)
            {
                _allExpanded = true;

                for (var i = 0; i < Items.Count(); i++)
                {
                    Items[i].Expand();
                }
            }
            else
            {
                _allExpanded = false;

                for (var i = 0; i < Items.Count(); i++)
                {
                    Items[i].Hide();
                }
            }

            RaisePropertyChanged(nameof(ExpandButtonTitle));
        }

        /// <summary>
        /// Ignored while loading. Only block rows become selectable buildings, and each carries its
        /// id, title and completion type.
        /// </summary>
        private async Task OnDescriptionClick()
        {
            if (Loading)
                return;

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_desсWholeBuilding_btn_Description");

            var buildingItems = new List<SelectableBuildingItemViewModel>();

            foreach (var item in Items)
            {
                if (item is LifeBlockItemViewModel lifeBlockItemViewModel)
                {
                    buildingItems.Add(new SelectableBuildingItemViewModel(
                        new BuildingEntity
                        {
                            Id = lifeBlockItemViewModel.BuildingId, Name = lifeBlockItemViewModel.BlockTitle,
                            CompletionType = lifeBlockItemViewModel.CompletionType
                        }));
                }
            }

            await NavigateTo<SelectBuildingViewModel, SelectBuildingsNavigationArgs>(
                new SelectBuildingsNavigationArgs
                {
                    LifeComplexId = Convert.ToInt32(_complexEntity.Id),
                    LifeComplexName = _complexEntity.Title,
                    SelectedBuildings = buildingItems,
                    BuildingType = _buildingType,
                    PropertyType = _propertyType
                });
        }
        
        /// <summary>
        /// Base initialization runs first, and then the data is loaded.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadDataCommand.ExecuteAsync();
        }

        /// <summary>
        /// Called before Initialize in the MvvmCross lifecycle. Property and building types come
        /// from the search entity, not from the complex entity.
        /// </summary>
        public override void Prepare(ResultsBuildingNavigationArgs parameter)
        {
            _searchObjectsEntity = parameter.SearchObjectsEntity;
            _complexEntity = parameter.ComplexEntity;
            _propertyType = parameter.SearchObjectsEntity.PropertyType;
            _buildingType = parameter.SearchObjectsEntity.BuildingType;
        }

        /// <summary>
        /// Overwrites Statuses on the same search entity that LoadDataAsync and the item view
        /// models use. It only flags a reload rather than fetching at once.
        /// </summary>
        private void OnStatusListChanged(StatusListChangedMessage obj)
        {
            _searchObjectsEntity.Statuses =
                obj.StatusTypes.Select(type => type.ToIntId()).ToList();

            _updateRequired = true;
        }
        
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            
            if (_updateRequired)
            {
                // Not awaited, because this override is synchronous.
                LoadDataCommand.ExecuteAsync();
            }
        }
    }
}
