/*
 * Drives a paged list of residential-complex search results for the SearchObjectsEntity handed in
 * through Prepare, loading 20 items per page from ISearchObjectsManager and rebuilding the count
 * title after each page. Status choices reach it two ways: through the StatusListChangedMessage
 * subscription made in the constructor, and through GoToStatuses, which opens StatusViewModel and
 * stores the picked statuses in FilterPanelViewModel. Both paths can set _updateRequired, and
 * Appear is what turns that flag into a cleared list and a refresh. _returnFromStatuses decides
 * what an empty first page does: alert and reopen the status picker, or publish NotFoundMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Statuses;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Search
{
    public class ListSearchResultViewModel : FeedViewModel<LifeComplexItemViewModel>, IMvxViewModel<ListSearchResultNavArgs>, ISearchResultViewModel
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        /// <summary>
        /// Assigned through the property below so the filter panel gets created. Prepare sets it
        /// before the first load, and the loading and navigation code dereferences it without a
        /// null check.
        /// </summary>
        SearchObjectsEntity _searchObjectsEntity;

        public SearchObjectsEntity SearchObjectsEntity {
            get { return _searchObjectsEntity;}
            set {
                _searchObjectsEntity = value;
                // Only the first assignment builds FilterPanelViewModel; a later entity with
                // another BuildingType keeps the old panel.
                CreateFilterPanelIfNull();
            }
        }	

        private MvxSubscriptionToken _statusListChangedToken = null;

        private IMvxMessenger MvxMessenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        public ListSearchResultViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            // The token is kept in a field because an MvvmCross messenger subscription lasts only
            // while its token is referenced.
            _statusListChangedToken = MvxMessenger.Subscribe<StatusListChangedMessage>(OnStatusListChanged);
        }

        private void OnStatusListChanged(StatusListChangedMessage obj)
        {
            var status = obj.StatusTypes.Select(type => type.ToIntId()).ToList();
            
            // && binds tighter than ||, so a null Statuses list is always replaced, while a
            // non-null one is replaced only when this tab is Selected and the contents differ
            // ignoring order; for example {3,1} against {1,3} counts as equal and changes nothing.
            if (SearchObjectsEntity.Statuses.IsNull() 
                || !SearchObjectsEntity.Statuses.OrderBy(t=>t).SequenceEqual(status.OrderBy(t=>t)) 
                && Selected)
            {
                SearchObjectsEntity.Statuses = status;
                // The reload is deferred to the next Appear call rather than run here.
                _updateRequired = true;
            }
        }

        public PropertyType SearchPropertyType;

        private async void CloseAfterFilters(GoToFiltersMessage obj)
        {
            try
            {
                _returnFromStatuses = false;
                await Task.Delay(100);
                await NavigationService.Close(this);
            }
            catch (Exception e)
            {
            }
        }
        
        /// <summary>
        /// Set after returning from the status picker; an empty first page then alerts and reopens
        /// the picker instead of publishing NotFoundMessage.
        /// </summary>
        private bool _returnFromStatuses;
    
        public IMvxAsyncCommand FiltersCmd => new MvxAsyncCommand(GoToFilters);

        public IMvxAsyncCommand StatusesCmd => new MvxAsyncCommand(GoToStatuses);

        private async Task GoToFilters()
        {                    
            _returnFromStatuses = false;
            await NavigationService.Close(this);
        }

        private async Task GoToStatuses()
        {
            // Statuses already chosen in the filter panel are sent to the picker as
            // StatusItemViewModel items built with true.
            var selected = FilterPanelViewModel.GetSelectedStatusesTypes().Select(vm => 
                new StatusItemViewModel(vm, true, "", "")
            ).ToList();

            var navigationArgs = new StatusNavigationArgs
            {
                SelectedStatuses = selected,
                PereustupkaId = SearchObjectsEntity.BuildingType == BuildingType.Commercial
                    ? null
                    : SearchObjectsEntity?.Pereustupka ?? "1"
            };

            var categoryStatuses = await NavigationService
                .Navigate<StatusViewModel,StatusNavigationArgs, List<StatusItemViewModel>>(navigationArgs);
            
            // Appear at the end reloads only if _updateRequired is already set, for example by a
            // StatusListChangedMessage or an earlier empty result.
            FilterPanelViewModel.SaveSelectedStatuses(categoryStatuses);
            _returnFromStatuses = true;
            Appear();
        }
        
        public string TotalSearchResultCountFormattedString { get; private set; }
        public string CountTitle => TotalSearchResultCountFormattedString;
        public FilterPanelViewModel FilterPanelViewModel { get; private set; }
        public SearchResultType Type => SearchResultType.Buildings;

        private bool selected;

        public bool Selected
        {
            get => selected;
            set => this.SetProperty(ref selected, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The first page loads as soon as initialization runs, so Prepare must already have
            // set SearchObjectsEntity.
            await LoadDataCommand.ExecuteAsync(null);
        }
        
        public Action TitleChanged { get; set; }

        public void Prepare(ListSearchResultNavArgs parameter)
        {
            SaveBundle = parameter.SearchObjectsEntity;
            SearchObjectsEntity = parameter.SearchObjectsEntity;
            SearchPropertyType = parameter.SearchObjectsEntity.PropertyType;
            TitleChanged = parameter.UpdateTitleEvent;
        }

        void CreateFilterPanelIfNull()
        {
            if (this.FilterPanelViewModel.IsNull())
                FilterPanelViewModel = new FilterPanelViewModel(SearchObjectsEntity.BuildingType);
        }

        protected override async Task<PageContainer<LifeComplexItemViewModel>> LoadNextPageAsync(int itemsToSkip)
        {            
            // Offline, the view is closed behind an alert and an empty page carrying the current
            // TotalCount is returned.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return new PageContainer<LifeComplexItemViewModel>(Array.Empty<LifeComplexItemViewModel>(), TotalCount);
            }

            var result = await _searchObjectsManager.SearchObjectsListSimpleAsync(SearchObjectsEntity, itemsToSkip, 20);
            
            // ItemsCount == 0 limits the not-found handling to the first page; an empty later page
            // falls through.
            if (result.Objects.IsNullOrEmpty() && ItemsCount == 0)
            {
                if (_returnFromStatuses)
                {
                    await Dialog.AlertWithDelayAsync(AppResources.UnfortunatelyNotFound);
                    GoToStatuses();
                    // This runs once GoToStatuses is waiting on the picker, so the Appear at its
                    // end clears and reloads with the new statuses.
                    _updateRequired = true;
                }
                else
                {
                    MvxMessenger.Publish(new NotFoundMessage(this));
                }
                return new PageContainer<LifeComplexItemViewModel>(Array.Empty<LifeComplexItemViewModel>(), TotalCount);
            }

            if (result?.Objects != null)
            {
                var items = result.Objects.Select(x => new LifeComplexItemViewModel(x, ShowSectionDetailsAsyncMethod, SearchPropertyType, SearchObjectsEntity.BuildingType));
                
                // Flat searches show only the flats total, worded as placements for commercial
                // buildings; parking and storage titles also append result.LifeComplexesCount.
                if (SearchPropertyType == PropertyType.Flat)
                {
                    if (SearchObjectsEntity.BuildingType == BuildingType.Commercial)
                        TotalSearchResultCountFormattedString =
                            PropertyEndingsTitleHelper.GetPlacementForm(result.FlatsTotalCount);
                    else
                        TotalSearchResultCountFormattedString =
                            PropertyEndingsTitleHelper.GetFlatForm(result.FlatsTotalCount);
                }
                if (SearchPropertyType == PropertyType.Parking)
                    TotalSearchResultCountFormattedString = string.Format("{0} в {1} ЖК", PropertyEndingsTitleHelper.GetParkingForm(result.FlatsTotalCount), result.LifeComplexesCount);
                if (SearchPropertyType == PropertyType.Storage)
                    TotalSearchResultCountFormattedString = string.Format("{0} в {1} ЖК", PropertyEndingsTitleHelper.GetStorageForm(result.FlatsTotalCount), result.LifeComplexesCount);
                TitleChanged?.Invoke();
                var itemsCount = items.Count();
                // A short page ends the feed: with 40 items loaded and 7 returned the total
                // becomes 47, while a full page of 20 reports int.MaxValue and leaves the total
                // open.
                var totalCount = itemsCount < 20 ? ItemsCount + itemsCount : int.MaxValue;
                
                return items.ToPageContainer(totalCount);
            }

            // Reached when Objects is null on a page after the first.
            return null;
        }

        public delegate Task ShowSectionDetailsAsync(LifeBlockSimpleEntity building);

        private async Task ShowSectionDetailsAsyncMethod(LifeBlockSimpleEntity building)
        {
            // A building whose Id is not an integer opens nothing.
            if (!int.TryParse(building.Id, out int id))
                return;

            // The clone, not SearchObjectsEntity, has its LifeComplexesIds narrowed to this one
            // building's id before going to ResultsBuildingViewModel.
            var searchObjects = SearchObjectsEntity.DeepClone();
            searchObjects.LifeComplexesIds = new List<int>() { id };

            await NavigateTo<ResultsBuildingViewModel, ResultsBuildingNavigationArgs>(new ResultsBuildingNavigationArgs(searchObjects,building));
        }

        private bool _updateRequired = false;

        /// <summary>
        /// Clears and refreshes only when a status change or an empty result set _updateRequired,
        /// then resets the flag.
        /// </summary>
        public void Appear()
        {
            if (!_updateRequired) return;
            ItemsCollection.Clear();
            RefreshCommand.Execute(null);
            _updateRequired = false;
        }

        /// <summary>
        /// Unlike Appear, this clears and reloads regardless of _updateRequired.
        /// </summary>
        public async Task LoadContentIfNeeded()
        {
            ItemsCollection.Clear();
            await LoadDataCommand.ExecuteAsync(null);
        }
    }
}
