/*
 * Region picker for one city. Prepare takes the city id and the regions already selected, and the
 * feed loads the city's regions once, keeping them as the unfiltered list. The search command then
 * queries autocompletion for area entries. Each search waits SearchDelay milliseconds on a token
 * that a follow-up call within that window cancels, so rapid keystrokes collapse into the last
 * one. An empty query restores the full list with selection marks refreshed, and closing returns
 * SelectedItems to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Regions;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Regions
{
    public class SelectRegionsViewModel : SelectableFeedViewModel<RegionItemViewModel>,
        IMvxViewModel<SelectRegionsNavigationArgs, List<RegionItemViewModel>>
    {
        private readonly IRegionsManager regionsManager;
        private readonly ISearchObjectsManager searchObjectsManager;
        private int cityId;
        /// <summary>
        /// Holds the stopwatch milliseconds of the previous search call, compared with the running
        /// stopwatch to decide whether to cancel the pending search.
        /// </summary>
        private long lastQueryTime;
        private const int SearchDelay = 512;
        private CancellationTokenSource searchCTS = new CancellationTokenSource();

        private IMvxCommand searchCommand;
        private readonly Stopwatch stopwatch = new Stopwatch();

        public SelectRegionsViewModel(IRegionsManager regionsManager, ISearchObjectsManager searchObejctsManager)
            : base(false)
        {
            this.regionsManager = regionsManager;
            searchObjectsManager = searchObejctsManager;
            // The stopwatch runs for the view model's lifetime and serves as the clock for the
            // debounce in OnSearchExecute.
            stopwatch.Start();
        }

        public override string Title => AppStrings.SelectRegionsString;

        public override IMvxCommand ShowResultsCommand => searchCommand ??= new MvxCommand(OnSearchExecute);

        public void Prepare(SelectRegionsNavigationArgs parameter)
        {
            // The caller's list is assigned directly; loading and search mark items by matching
            // Entity.Id against it.
            SelectedItems = parameter.SelectedRegions;
            cityId = parameter.CityId;
        }

        protected override async Task<IEnumerable<RegionItemViewModel>> LoadSinglePageFeed()
        {
            // When offline, an alert closes the page and an empty feed is returned without calling
            // the regions manager.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return Array.Empty<RegionItemViewModel>();
            }

            var regionEntities = await regionsManager.GetRegionsAsync(cityId);

            // Each region is wrapped with IsSelected set when its Id appears among SelectedItems.
            var entities = regionEntities
                          .Select(entity => new RegionItemViewModel(entity,
                                                                    SelectedItems.Any(ivm => ivm.Entity.Id == entity?.Id)));

            // ToList materializes the items once, so OriginalSource keeps fixed instances; the
            // returned value is the deferred query, and enumerating it again builds new item
            // objects.
            OriginalSource = entities.ToList();

            return entities;
        }

        private void OnSearchExecute()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // An empty query skips the debounce and restores the full list at once.
            if (string.IsNullOrEmpty(Query))
            {
                SetDefaultRegionList();
                return;
            }

            if (searchCTS != null)
            {
                // Example: calls at 100 ms and 300 ms differ by 200, below 512, so the first
                // search's token is cancelled, its pending delay throws, and the new call gets a
                // fresh source. Calls 600 ms apart share the same source.
                if (stopwatch.ElapsedMilliseconds - lastQueryTime < SearchDelay)
                {
                    searchCTS.Cancel();
                    searchCTS.Dispose();
                    searchCTS = new CancellationTokenSource();
                }

                lastQueryTime = stopwatch.ElapsedMilliseconds;
            }

            // The token is captured here, so replacing searchCTS on a later call cannot switch
            // this search to another source.
            var cancellationToken = searchCTS.Token;

            Task InvokedFunc() => DoSearch(cancellationToken);

            // The search is handed to ExceptionInterceptor as a delegate, and this method does not
            // await it.
            ExceptionInterceptor.Intercept(InvokedFunc);
        }

        private void SetDefaultRegionList()
        {
            foreach (var region in OriginalSource)
            {
                // Selection marks are recomputed from SelectedItems, which may have changed since
                // the list was loaded.
                var isInSelectedItems = SelectedItems.Any(selectedRegion => selectedRegion.Entity.Id == region.Entity.Id);
                region.IsSelected = isInSelectedItems;
            }
            ItemsCollection.ReplaceWith(OriginalSource);
        }

        private async Task DoSearch(CancellationToken token)
        {
            // dbouncer for regions search
            await Task.Delay(SearchDelay, token);
            // Query is read again after the delay because it may have changed while waiting.
            if (string.IsNullOrEmpty(Query))
            {
                SetDefaultRegionList();
                return;
            }

            var query = Query.ToLower();
            // The lower-cased query goes out with the city id, the Area type and the same
            // cancellation token.
            var allItems = await searchObjectsManager.GetAutocompletionWithTypeAsync(query, cityId, AutocompletionEntityType.Area, false, token);

            // A null or empty result clears the visible list rather than keeping the previous
            // items.
            var searchItems = allItems.IsNullOrEmpty()
                                  ? new List<RegionItemViewModel>()
                                  : allItems.Select(SetupItem).ToList();

            // ItemsCollection is replaced through the main-thread dispatcher because the awaits
            // above may resume off that thread.
            await MainThread.InvokeOnMainThreadAsync(() => ItemsCollection.ReplaceWith(searchItems));

        }

        private RegionItemViewModel SetupItem(AutocompletionEntity autocompletionEntity)
        {
            // Search hits become new region entities holding only Id and Name, so these items are
            // separate objects from those in OriginalSource, even for the same region.
            return new RegionItemViewModel(new RegionEntity
            {
                Id = autocompletionEntity.Id,
                Name = autocompletionEntity.Name
            },
                                           SelectedItems.Any(ivm => ivm.Entity.Id == autocompletionEntity.Id));
        }

        protected override Task CloseWithSelectedDataAsync()
        {
            // SelectedItems is passed back to the caller as the navigation result.
            return NavigationService.Close(this, SelectedItems);
        }
    }
}
