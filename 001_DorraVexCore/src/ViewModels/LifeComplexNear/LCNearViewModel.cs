using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MvvmCross;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Search;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.LifeComplexNear
{
    /// <summary>
    /// Complexes near a point: the residential complexes with flats on sale within the chosen
    /// radius of a point, as map pins. The point starts at the stored city's centre and moves to
    /// wherever the map is tapped; the filters screen narrows the flats.
    /// </summary>
    public class LCNearViewModel : FeedViewModel<MapSearchResultItemViewModel>, IMapNavigate
    {
        #region Fields

        /// <summary>
        /// Used when the server offers no radii; the smallest circle the map zooms to.
        /// </summary>
        private const int DefaultSearchRadius = 1000;

        /// <summary>
        /// The point used when no city is stored, the same fallback as the search filters use.
        /// </summary>
        private const double DefaultLatitude = 59.93863;
        private const double DefaultLongitude = 30.31413;

        private readonly ISearchObjectsManager searchObjectsManager;
        private FilterSettings filterSettings = new FilterSettings();
        private List<int> radiuses = new List<int>();
        private CancellationTokenSource cancellationTokenSource;
        private double latitude;
        private double longitude;
        private int searchRadius = DefaultSearchRadius;

        #endregion Fields

        public LCNearViewModel(ISearchObjectsManager searchObjectsManager)
        {
            this.searchObjectsManager = searchObjectsManager;
            FiltersCommand = new SafeAsyncCommand(OpenFiltersAsync);
            SelectRadiusCommand = new SafeAsyncCommand(SelectRadiusAsync);
        }

        #region Properties

        public override string Title => AppStrings.LCNearTitle;

        public double Latitude
        {
            get => latitude;
            private set => SetProperty(ref latitude, value);
        }

        public double Longitude
        {
            get => longitude;
            private set => SetProperty(ref longitude, value);
        }

        /// <summary>
        /// Radius in metres around the point.
        /// </summary>
        public int SearchRadius
        {
            get => searchRadius;
            private set => SetProperty(ref searchRadius, value);
        }

        /// <summary>
        /// Set when the point was moved by a tap on the map, so the map only replaces its pins
        /// instead of redrawing; the map clears it once it has done so.
        /// </summary>
        public bool ManualLocationSet { get; set; }

        public ISafeAsyncCommand FiltersCommand { get; }

        public ISafeAsyncCommand SelectRadiusCommand { get; }

        #endregion Properties

        public override async Task Initialize()
        {
            await base.Initialize();

            var city = AppSettings.CityObject;
            Latitude = city?.Latitude ?? DefaultLatitude;
            Longitude = city?.Longitude ?? DefaultLongitude;

            if (Connectivity.NetworkAccess.HasConnection())
            {
                radiuses = (await searchObjectsManager.GetRadiuses())
                    .Select(radius => int.TryParse(radius, out var metres) ? metres : 0)
                    .Where(metres => metres > 0)
                    .ToList();
            }

            if (radiuses.Any())
            {
                SearchRadius = radiuses.First();
            }

            await ReloadAsync();
        }

        protected override async Task<IEnumerable<MapSearchResultItemViewModel>> LoadSinglePageFeed()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return Array.Empty<MapSearchResultItemViewModel>();
            }

            // A search still running for an earlier point, radius or filter is cancelled.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new CancellationTokenSource();

            var mapObjects = await searchObjectsManager.SearchObjectsMapAsync(GetSearchFilter(), 0, int.MaxValue,
                "search", cancellationTokenSource.Token);

            if (mapObjects?.Objects == null)
            {
                return Array.Empty<MapSearchResultItemViewModel>();
            }

            return mapObjects.ProduceViewModels(PropertyType.Flat, BuildingType.New).ToList();
        }

        /// <summary>
        /// Loads the pins afresh and hands the map the new collection, which redraws it.
        /// </summary>
        private async Task ReloadAsync()
        {
            await RefreshCommand.ExecuteAsync();
            await RaisePropertyChanged(nameof(ItemsCollection));
        }

        private SearchObjectsEntity GetSearchFilter()
        {
            return new SearchObjectsEntity
            {
                CityId = AppSettings.CityObject?.Id ?? 1,
                UserLattitude = Latitude,
                UserLongitude = Longitude,
                SearchRadius = SearchRadius,
                BuildingType = BuildingType.New,
                PropertyType = PropertyType.Flat,
                IsEuroFlats = filterSettings.IsFlatsEuroType,
                FlatRooms = filterSettings.RoomCounters ?? new List<RoomCounter>(),
                FlatCostTo = filterSettings.PriceTo,
                FlatAreaAllFrom = filterSettings.AreaFrom,
                DevelopersIds = filterSettings.Developers?.Select(developer => developer.Id) ?? new List<int>(),
                MoreFilters = filterSettings.MoreFiltersTypes ?? new List<MoreFiltersType>(),
                BuildingDeliveryDate = filterSettings.TermsOfDelivery?.Id ?? string.Empty,
                Statuses = filterSettings.StatusesTypes?.Select(type => type.ToIntId()).ToList() ?? new List<int>()
            };
        }

        /// <summary>
        /// Closing the filters without applying them keeps the current ones.
        /// </summary>
        private async Task OpenFiltersAsync()
        {
            var result = await NavigationService
                .Navigate<LCNearFiltersViewModel, FilterSettings, FilterSettings>(filterSettings);

            if (result == null)
            {
                return;
            }

            filterSettings = result;
            await ReloadAsync();
        }

        private Task SelectRadiusAsync()
        {
            var items = radiuses.Select(radius =>
                new SelectableFeedItemViewModel<string>(radius.ToString(), string.Format(AppStrings.MetersFormat, radius), radius == SearchRadius));

            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowListBottomSheet(items, ApplyRadiusAsync);

            return Task.CompletedTask;
        }

        private async Task ApplyRadiusAsync(string itemSelected)
        {
            if (!int.TryParse(itemSelected, out var radius))
            {
                return;
            }

            SearchRadius = radius;
            await ReloadAsync();
        }

        #region IMapNavigate implementation

        /// <summary>
        /// The map sends two addresses: a tapped pin, and a tap elsewhere that moves the point.
        /// </summary>
        public bool CheckNavigateUrl(Uri uri)
        {
            var path = uri.GetLeftPart(UriPartial.Path);
            return path == DoubleGisHelper.NavigateUrl || path == DoubleGisHelper.MoveCircleUrl;
        }

        public async Task NavigateToSectionScreen(Uri uri)
        {
            var query = HttpUtility.ParseQueryString(uri.Query);

            if (uri.GetLeftPart(UriPartial.Path) == DoubleGisHelper.MoveCircleUrl)
            {
                await MoveSearchPointAsync(query.Get("latLong"));
                return;
            }

            // A pin carries its complex id; the results open for that complex under the current
            // filters.
            if (int.TryParse(query.Get("objectId"), out var id))
            {
                var searchEntity = GetSearchFilter();
                searchEntity.LifeComplexesIds = new List<int> { id };
                await NavigateTo<SearchResultsViewModel, SearchResultsNavigationArgs>(
                    new SearchResultsNavigationArgs(searchEntity, true));
            }
        }

        #endregion IMapNavigate implementation

        /// <summary>
        /// The tapped point comes as "longitude,latitude" with invariant decimals; anything else
        /// leaves the point where it was.
        /// </summary>
        private async Task MoveSearchPointAsync(string latLong)
        {
            var parts = latLong?.Split(',');
            if (parts?.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var newLongitude)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var newLatitude))
            {
                return;
            }

            Longitude = newLongitude;
            Latitude = newLatitude;
            ManualLocationSet = true;
            await ReloadAsync();
        }
    }
}
