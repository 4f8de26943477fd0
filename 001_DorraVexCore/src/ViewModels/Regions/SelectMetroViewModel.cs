/*
 * Lets the user pick metro stations for one city. Navigation arguments supply the city and the
 * already selected stations, and the full station list is then loaded from the metro manager.
 * Typed queries go to a debounced autocomplete search whose results replace the visible list, and
 * an empty query restores the loaded list. Every item's selection flag is computed by matching
 * station ids against SelectedItems. Closing returns SelectedItems to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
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
    public class SelectMetroViewModel : SelectableFeedViewModel<MetroItemViewModel>,
        IMvxViewModel<SelectMetroNavigationArgs, List<MetroItemViewModel>>
    {
        #region Fields

        private readonly IMetroManager metroManager;
        private readonly ISearchObjectsManager searchObjectsManager;
        /// <summary>
        /// Token shared by pending searches, replaced when a new query arrives within SearchDelay
        /// of the previous one.
        /// </summary>
        private CancellationTokenSource searchCTS = new CancellationTokenSource();
        private readonly Stopwatch stopwatch = new Stopwatch();
        private int cityId;
        /// <summary>
        /// Stopwatch reading, in milliseconds, at the last accepted query, used to measure the gap
        /// to the next one.
        /// </summary>
        private long lastQueryTime;
        private const int SearchDelay = 512;
        private IMvxCommand searchCommand;

        #endregion Fields

        #region Constructor

        public SelectMetroViewModel(IMetroManager metroManager, ISearchObjectsManager searchObejctsManager)
            : base(false)
        {
            this.metroManager = metroManager;
            searchObjectsManager = searchObejctsManager;

            // Started here so ElapsedMilliseconds gives a steadily rising clock for the debounce
            // comparison.
            stopwatch.Start();
        }

        #endregion Constructor

        #region Properties

        public override string Title => AppStrings.SubwayString;

        public override IMvxCommand ShowResultsCommand =>
            searchCommand ?? (searchCommand = new MvxCommand(OnSearchExecute));

        #endregion Properties

        #region IMvxViewModel implementation

        public void Prepare(SelectMetroNavigationArgs parameter)
        {
            // Prepare runs before the feed loads, so SelectedItems and cityId are set before items
            // are built against them.
            SelectedItems = parameter.SelectedMetro;
            cityId = parameter.CityId;
        }

        #endregion IMvxViewModel implementation

        #region Methods

        protected override async Task<IEnumerable<MetroItemViewModel>> LoadSinglePageFeed()
        {
            if (Connectivity.NetworkAccess.HasConnection() == false)
            {
                // Without a connection the screen closes after the alert, and an empty feed is
                // returned so nothing is shown.
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);

                return Array.Empty<MetroItemViewModel>();
            }

            var metroItems = (await metroManager.GetMetroAsync(cityId))
                .Select(entity => new MetroItemViewModel(entity,
                    SelectedItems.Any(ivm => ivm.Entity.Id == entity?.Id)));

            // Materialised copy kept so that clearing the query can bring back the full list
            // without another request.
            OriginalSource = metroItems.ToList();

            return metroItems;
        }

        private void OnSearchExecute()
        {
            if (Connectivity.NetworkAccess.HasConnection() == false)
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // An empty query skips the network and restores the loaded list directly.
            if (string.IsNullOrEmpty(Query))
            {
                SetDefaultMetroList();
                return;
            }

            if (searchCTS != null)
            {
                // Example: a query at 1000 ms followed by one at 1300 ms gives a 300 ms gap, below
                // 512, so the earlier search is cancelled. A query at 2000 ms gives a 700 ms gap
                // and reuses the token, so both searches run.
                if ((stopwatch.ElapsedMilliseconds - lastQueryTime) < SearchDelay)
                {
                    searchCTS.Cancel();
                    searchCTS.Dispose();
                    searchCTS = new CancellationTokenSource();
                }

                lastQueryTime = stopwatch.ElapsedMilliseconds;
            }

            var cancellationToken = searchCTS.Token;

            ExceptionInterceptor.Intercept(async () => await SearchAsync(cancellationToken));
        }

        private async Task SearchAsync(CancellationToken token)
        {
            // A cancelled token makes the delay throw instead of completing, which ends a
            // superseded search before it reaches the server.
            await Task.Delay(SearchDelay, token);

            // Checked again after the delay because the query may have been cleared while waiting.
            if (string.IsNullOrEmpty(Query))
            {
                SetDefaultMetroList();
                return;
            }

            var searchText = Query.ToLower();

            var queryResult = await searchObjectsManager
                .GetAutocompletionWithTypeAsync(searchText, cityId, AutocompletionEntityType.Metro, false, token);

            var searchItems = queryResult.IsNullOrEmpty()
                ? new List<MetroItemViewModel>()
                : queryResult.Select(SetupItem).ToList();

            // The list is replaced on the main thread because this code may resume on a background
            // thread after the awaits.
            await MainThread.InvokeOnMainThreadAsync(() => ItemsCollection.ReplaceWith(searchItems));
        }

        private void SetDefaultMetroList()
        {
            // Flags are recomputed because SelectedItems may have changed since the list was
            // loaded.
            foreach (var station in OriginalSource)
            {
                var isSelected = SelectedItems.Any(selectedStation => selectedStation.Entity.Id == station.Entity.Id);

                station.IsSelected = isSelected;
            }

            ItemsCollection.ReplaceWith(OriginalSource);
        }

        private MetroItemViewModel SetupItem(AutocompletionEntity autocompletionEntity)
        {
            // Only Id and Name are copied from the autocomplete result, and the id alone decides
            // whether the item is marked selected.
            var metro = new MetroEntity
            {
                Id = autocompletionEntity.Id,
                Name = autocompletionEntity.Name
            };

            var isSelected = SelectedItems.Any(ivm => ivm.Entity.Id == autocompletionEntity.Id);

            var item = new MetroItemViewModel(metro, isSelected);

            return item;
        }

        protected override Task CloseWithSelectedDataAsync()
            => NavigationService.Close(this, SelectedItems);

        #endregion Methods
    }
}
