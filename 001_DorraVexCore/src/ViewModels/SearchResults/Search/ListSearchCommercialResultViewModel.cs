/*
 * Lists commercial premises for a prepared search in pages of 20 and starts loading the first page
 * as soon as it initializes. Prepare stores the search entity, and MvvmCross calls it before
 * Initialize, so the first request has its filters. The map command opens the same search in map
 * mode with the commercial building type. Each page updates the total count shown in the formatted
 * title.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Converters;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Map;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Search
{
    public class ListSearchCommercialResultViewModel : FeedViewModel<LifeBlockCommercialItemViewModel>, IMvxViewModel<SearchObjectsEntity>
    {
        public ISafeAsyncCommand SwitchToMapModeSearchResultsCommand { get; set; }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadDataCommand.ExecuteAsync();
        }

        public void Prepare(SearchObjectsEntity parameter)
        {
            // Only the field is set here; nothing is loaded until Initialize runs.
            _searchObjectsEntity = parameter;
        }

        private readonly ISearchObjectsManager _searchObjectsManager;
        private SearchObjectsEntity _searchObjectsEntity;
        private int _totalSearchResultItemsCount;

        public ListSearchCommercialResultViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            SwitchToMapModeSearchResultsCommand = new SafeAsyncCommand(SwitchToMapModeSearchResultsAsync);
        }

        private async Task SwitchToMapModeSearchResultsAsync()
        {
            // The map screen receives the result of DeepClone rather than this view model's own
            // entity instance.
            var args = new MapSearchEntity
            {
                BuildingType = BuildingType.Commercial,
                SearchEntity = _searchObjectsEntity.DeepClone()
            };
            await NavigationService.Navigate<MapSearchResultViewModel, MapSearchEntity>(args);
        }
        
        protected override async Task<PageContainer<LifeBlockCommercialItemViewModel>> LoadNextPageAsync(int itemsToSkip)
        {
            // Unlike the flats list, going offline only alerts and keeps the screen open,
            // returning an empty page that keeps the current TotalCount.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return new PageContainer<LifeBlockCommercialItemViewModel>(Array.Empty<LifeBlockCommercialItemViewModel>(), TotalCount);
            }

            var result = await _searchObjectsManager.SearchObjectsCommercialListAsync(_searchObjectsEntity, itemsToSkip, 20);

            // The alert is not awaited and appears whenever a page has no objects, including pages
            // after the first.
            if (result?.Objects == null)
            {
                Dialog.Alert(AppResources.UnfortunatelyNotFound, null, "ОК");
                return new PageContainer<LifeBlockCommercialItemViewModel>(Array.Empty<LifeBlockCommercialItemViewModel>(), TotalCount);
            }

            // Each item gets its own command bound to the entity it wraps. Select is deferred, so
            // the view models are created when the container enumerates them.
            var models = result.Objects.Select(x => new LifeBlockCommercialItemViewModel(x, new SafeAsyncCommand(() => ShowSectionDetailsAsync(x))));
            // Uses the server's total, and this page's size once a page comes back short, so the
            // last-page check depends on both: a total of 15 with none loaded gives 15, while 25
            // keeps paging open until a page returns fewer than 20 items.
            var count = result.ObjectsTotalCount;
            TotalSearchResultItemsCount = count;
            var pageItemsCount = result.Objects.Count();
            var totalCount = count < 20 ? ItemsCount + count : pageItemsCount < 20 ? ItemsCount + pageItemsCount : int.MaxValue;
            return models.ToPageContainer(totalCount);
        }
        
        private async Task ShowSectionDetailsAsync(LifeBlockCommercialEntity lifeBlockCommercialEntity)
        {
        }

        public int TotalSearchResultItemsCount
        {
            get => _totalSearchResultItemsCount;
            set
            {
                // The formatted text depends on this count, so its change is raised too.
                SetProperty(ref _totalSearchResultItemsCount, value);
                RaisePropertyChanged(() => TotalSearchResultCountFormattedString);
            }
        }

        /// <summary>
        /// The count is followed by a single resource word, without the plural forms used on the
        /// flats screen.
        /// </summary>
        public string TotalSearchResultCountFormattedString => $"{TotalSearchResultItemsCount} {AppResources.Premises}";
    }
}
