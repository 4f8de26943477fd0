/*
 * Shows flat search results as a paged feed, asking the search manager for 100 flats per request
 * with the filters held in SearchObjectsEntity. Prepare supplies that entity, and assigning it
 * builds the filter panel once from its building type. Two messenger subscriptions feed shared
 * flags. A status-list change on the selected tab marks the list stale, and a filters message
 * closes the screen. Appear acts on _updateRequired by clearing and refreshing.
 * _returnFromStatuses decides whether an empty first page sends the user back to the status picker
 * or publishes NotFoundMessage.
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
    public class FlatsSearchResultViewModel : FeedViewModel<FlatItemViewModel>, ISearchResultViewModel, IMvxViewModel<SearchObjectsEntity>
    {
        private int _totalSearchResultItemsCount;
        private SearchObjectsEntity _searchObjectsEntity;
        /// <summary>
        /// MvvmCross messenger subscriptions last only while their token is referenced, so both
        /// tokens are kept in fields for the life of the view model.
        /// </summary>
        private MvxSubscriptionToken _statusListChangedToken;
        private MvxSubscriptionToken _closeAfterFiltersToken;
        private bool _returnFromStatuses;
        private bool _updateRequired;
        private readonly ISearchObjectsManager _searchObjectsManager;

        public SearchResultType Type => SearchResultType.Flats;

        public override string Title => "КВАРТИРЫ";

        /// <summary>
        /// New buildings use the flat word form, and other types use the placement form; the ??
        /// fallback applies only to the placement branch.
        /// </summary>
        public string TotalSearchResultCountFormattedString => SearchObjectsEntity.BuildingType ==
                                                               BuildingType.New
            ? PropertyEndingsTitleHelper.GetFlatForm(TotalSearchResultItemsCount)
            : PropertyEndingsTitleHelper.GetPlacementForm(TotalSearchResultItemsCount) ?? "";

        public int TotalSearchResultItemsCount
        {
            get => _totalSearchResultItemsCount;
            set
            {
                // The formatted string is derived from this count, so its change is raised here as
                // well, or bound labels would keep the old text.
                SetProperty(ref _totalSearchResultItemsCount, value);
                RaisePropertyChanged(() => TotalSearchResultCountFormattedString);
            }
        }

        public string CountTitle => TotalSearchResultCountFormattedString;

        public FilterPanelViewModel FilterPanelViewModel { get; private set; }

        public SearchObjectsEntity SearchObjectsEntity
        {
            get => _searchObjectsEntity;
            // Raises no change notification; only the first assignment creates the filter panel,
            // so later entities keep the panel built for the first building type.
            set
            {
                _searchObjectsEntity = value;
                CreateFilterPanelIfNull();
            }
        }

        private IMvxMessenger MvxMessenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        public FlatsSearchResultViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            _statusListChangedToken =
                MvxMessenger.Subscribe<StatusListChangedMessage>(OnStatusListChanged);
            _closeAfterFiltersToken =
                MvxMessenger.Subscribe<GoToFiltersMessage>(CloseAfterFilters);
        }

        /// <summary>
        /// Offline, it shows an alert, closes the screen and returns an empty page that keeps the
        /// current TotalCount.
        /// </summary>
        protected override async Task<PageContainer<FlatItemViewModel>> LoadNextPageAsync(int itemsToSkip)
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return new PageContainer<FlatItemViewModel>(Array.Empty<FlatItemViewModel>(), TotalCount);
            }

            Loading = true;
            var result = await _searchObjectsManager.SearchFlatListAsync(SearchObjectsEntity, itemsToSkip, 100);
            Loading = false;

            // This branch runs only when nothing has loaded yet, so an empty later page skips it.
            if (result?.Flats == null && ItemsCount == 0)
            {
                if (_returnFromStatuses)
                {
                    await Dialog.AlertWithDelayAsync(AppResources.UnfortunatelyNotFound);
                    // Not awaited: the call runs until its navigation awaits, so the flag below is
                    // set before the user returns, and Appear then reloads.
                    GoToStatuses();
                    _updateRequired = true;
                }
                else
                {
                    MvxMessenger.Publish(new NotFoundMessage(this));
                }
                return new PageContainer<FlatItemViewModel>(Array.Empty<FlatItemViewModel>(), TotalCount);
            }

            if (result?.Flats != null)
            {
                var models = result.Flats.Select(x => new FlatItemViewModel(x, SearchObjectsEntity.BuildingType));
                TotalSearchResultItemsCount = result.ObjectsTotalCount;
                TitleChanged?.Invoke();
                var count = models.Count();
                // A short page ends paging. For example, 12 flats with none loaded gives 12, while
                // a page of 20 or more leaves int.MaxValue so the next page is requested.
                var totalCount = count < 20 ? ItemsCount + count : int.MaxValue;
                return models.ToPageContainer(totalCount);
            }

            // Reached only when no flats came back after items were already loaded.
            return null;
        }

        private async Task GoToStatuses()
        {
            var selected = FilterPanelViewModel.GetSelectedStatusesTypes()
                .Select(vm=>new StatusItemViewModel(vm, true, "", "")).ToList();
            // Commercial searches send no pereustupka id, and other types default to "1" when the
            // entity has none.
            var pereustupkaId = SearchObjectsEntity.BuildingType == BuildingType.Commercial
                ? null
                : SearchObjectsEntity?.Pereustupka ?? "1";
            var args = new StatusNavigationArgs
            {
                SelectedStatuses = selected,
                PereustupkaId = pereustupkaId
            };
            var statuses = await NavigationService.Navigate<StatusViewModel, StatusNavigationArgs, List<StatusItemViewModel>>(args);
            FilterPanelViewModel.SaveSelectedStatuses(statuses);
            // Setting this flag makes a later empty first page route back to the status picker
            // instead of publishing NotFoundMessage.
            _returnFromStatuses = true;
            Appear();
        }

        /// <summary>
        /// async void message handler; the catch keeps a failed close from escaping the handler.
        /// </summary>
        private async void CloseAfterFilters(GoToFiltersMessage obj)
        {
            try
            {
                _returnFromStatuses = false;
                await Task.Delay(50);
                await NavigationService.Close(this);
            }
            catch (Exception)
            {
            }
        }

        private void OnStatusListChanged(StatusListChangedMessage obj)
        {

            var statuses = obj.StatusTypes.Select(type => type.ToIntId()).ToList();
            // Sorted ids are compared so that order is ignored. Only the tab that is Selected
            // takes the new list, and its reload waits for Appear.
            if (!SearchObjectsEntity.Statuses.OrderBy(t => t).SequenceEqual(statuses.OrderBy(t => t)) && Selected)
            {
                SearchObjectsEntity.Statuses = statuses;
                _updateRequired = true;
            }
        }

        public void Appear()
        {
            if (!_updateRequired)
            {
                return;
            }

            // The items are cleared before the refresh so the feed restarts from the first page;
            // the flag is reset without waiting for the refresh.
            ItemsCollection.Clear();
            RefreshCommand.Execute();
            _updateRequired = false;
        }

        public async Task LoadContentIfNeeded()
        {
            // Clears and loads on every call, without checking whether content already exists.
            ItemsCollection.Clear();
            await LoadDataCommand.ExecuteAsync();
        }

        public void Prepare(SearchObjectsEntity parameter)
        {
            // Assigning through the property, not the field, is what creates the filter panel.
            SaveBundle = parameter;
            SearchObjectsEntity = parameter;
        }

        private void CreateFilterPanelIfNull()
        {
            if (FilterPanelViewModel.IsNull())
            {
                FilterPanelViewModel = new FilterPanelViewModel(SearchObjectsEntity.BuildingType);
            }
        }

        private bool _selected;

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        public Action TitleChanged { get; set; }

        /// <summary>
        /// A new command instance is created on every read.
        /// </summary>
        public IMvxAsyncCommand StatusesCmd => new MvxAsyncCommand(GoToStatuses);
    }
}
