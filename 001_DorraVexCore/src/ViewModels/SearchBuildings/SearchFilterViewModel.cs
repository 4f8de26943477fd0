using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// The search field of the filter screen: suggests complexes, districts, metro stations and
    /// developers of the current city as the query is typed, and closes with the tapped
    /// suggestion, or with null when closed without one.
    /// </summary>
    public class SearchFilterViewModel : FeedViewModel<SearchFilterItemViewModel>,
        IMvxViewModel<BuildingType, SearchFilterItemViewModel>, ISearchViewModel
    {
        #region Fields

        /// <summary>
        /// Debounce window in milliseconds: a search starts only after the query has rested this
        /// long.
        /// </summary>
        private const int SearchDelay = 512;

        private readonly ISearchObjectsManager searchObjectsManager;
        private CancellationTokenSource searchCTS;
        private BuildingType buildingType;
        private string queryString;

        #endregion Fields

        public SearchFilterViewModel(ISearchObjectsManager searchObjectsManager)
        {
            this.searchObjectsManager = searchObjectsManager;
            SearchCommand = new MvxCommand(OnSearchExecute);
            CleanQueryCommand = new MvxCommand(() => QueryString = string.Empty);
        }

        #region Properties

        public string QueryPlaceHolder => AppStrings.SeachHintString;

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public IMvxCommand SearchCommand { get; }

        public IMvxCommand CleanQueryCommand { get; }

        /// <summary>
        /// Every change of the text starts a search.
        /// </summary>
        public string QueryString
        {
            get => queryString;
            set
            {
                SetProperty(ref queryString, value);
                SearchCommand.Execute();
            }
        }

        #endregion Properties

        public void Prepare(BuildingType parameter)
        {
            buildingType = parameter;
        }

        public override Task CloseAsync()
        {
            return NavigationService.Close(this, (SearchFilterItemViewModel)null);
        }

        protected override Task OnItemSelectedAsync(SearchFilterItemViewModel item)
        {
            return NavigationService.Close(this, item);
        }

        /// <summary>
        /// A new query cancels the search still waiting for the last one, so only the latest text
        /// in a burst of typing reaches the server. An empty query empties the list.
        /// </summary>
        private void OnSearchExecute()
        {
            searchCTS?.Cancel();
            searchCTS = new CancellationTokenSource();

            if (string.IsNullOrEmpty(QueryString))
            {
                ItemsCollection.Clear();
                return;
            }

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, AppStrings.Ok);
                return;
            }

            var token = searchCTS.Token;
            ExceptionInterceptor.Intercept(() => SearchAsync(token));
        }

        private async Task SearchAsync(CancellationToken token)
        {
            await Task.Delay(SearchDelay, token);

            // The city comes from the app settings, as in the other pickers of the filter screen.
            var cityId = AppSettings.CityObject?.Id ?? 1;
            var suggestions = await searchObjectsManager.GetAutocompletionAsync(QueryString.ToLower(), cityId,
                buildingType == BuildingType.Commercial, token);

            var items = suggestions.IsNullOrEmpty()
                ? new List<SearchFilterItemViewModel>()
                : suggestions.Select(entity => new SearchFilterItemViewModel(entity)).ToList();

            // A newer query may have started while this one was waiting for the server.
            if (token.IsCancellationRequested)
            {
                return;
            }

            await MainThread.InvokeOnMainThreadAsync(() => ItemsCollection.ReplaceWith(items));
        }
    }
}
