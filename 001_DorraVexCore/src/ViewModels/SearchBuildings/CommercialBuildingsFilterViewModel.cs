/*
 * Keeps the commercial-buildings search tab's result button in sync with its filters. Every
 * property change, except the button title, loading flag and initialization task, starts a count
 * request, and tab-switch messages decide whether this tab is active. UpdateSearchCount asks the
 * search manager for a count, using the entity built by GetSearchFilter. A new request cancels the
 * previous one through the shared cancellation source. While the request runs, the button is
 * disabled and its title is blank. The result then becomes a summary title, or the title falls
 * back to the default text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Messages;
using MvvmCross;
using System.Security.Authentication;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using DorraVex.Core.Data.Settings;
using System.ComponentModel;
using Microsoft.AppCenter.Crashes;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// Filter view model for commercial buildings, bound to tab index 1 of the search filter
    /// screen.
    /// </summary>
    public class CommercialBuildingsFilterViewModel : BaseFilterViewModel
    {
        /// <summary>
        /// Holds the source of the latest count request, so a newer request can cancel the one
        /// still running.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// The subscription token is kept in a field because MvvmCross messenger subscriptions end
        /// once their token is collected.
        /// </summary>
        private MvxSubscriptionToken _tabChangedToken;
        private string _showResultsButtonTitle;
        /// <summary>
        /// Called with false while a count is loading or found nothing, and with true once a
        /// non-zero count arrives.
        /// </summary>
        public Action<bool> OnSetSearchButtonState { get; set; }

        protected override BuildingType SearchBuildingType => BuildingType.Commercial;

        public override string ShowResultsButtonTitle
        {
            get => _showResultsButtonTitle;
            protected set => SetProperty(ref _showResultsButtonTitle, value);
        }

        public CommercialBuildingsFilterViewModel(ISearchObjectsManager searchObjectsManager)
            : base(searchObjectsManager)
        {
            _tabChangedToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<FilterTabChangedMessage>(TabChanged);
            ShowResultsButtonTitle = AppStrings.ShowString;
            // Starts inactive, so UpdateSearchCount returns at once until a tab message selects
            // index 1.
            IsTabActive = false;
            // Routes every property change of this view model, including filter edits, through
            // FilterPropertyChanged.
            PropertyChanged += FilterPropertyChanged;
        }

        public override void Prepare(CityEntity parameter)
        {
            base.Prepare(parameter);
        }

        public override void PrepareFilterSettings(FilterSettings settings)
        {
            base.PrepareFilterSettings(settings);
        }

        private void TabChanged(FilterTabChangedMessage obj)
        {
            // Tab index 1 is this commercial tab; any other index makes it inactive.
            IsTabActive = obj.CurrentTab == 1;
            // The default title means no count has been shown yet, or the last request was reset
            // by an exception, so the count is fetched again on activation.
            if (ShowResultsButtonTitle == AppStrings.ShowString && IsTabActive)
            {
                UpdateSearchCount();
            }

            // Published on every tab message, whether this tab became active or not.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FiltersChangedMessage(this, FilterSettings, BuildingType.Commercial));
        }

        private void FilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            switch (propertyName)
            {
                // These properties are set by UpdateSearchCount itself, so reacting to them would
                // start an endless chain of count requests.
                case nameof(ShowResultsButtonTitle):
                case nameof(Loading):
                case nameof(InitializeTask):
                    break;

                default:
                    // The task is not awaited, so property setters return at once and overlapping
                    // requests are settled by cancellation.
                    UpdateSearchCount();
                    break;
            }
        }

        /// <summary>
        /// Builds the request entity from the current filter settings and selected collections. It
        /// returns an empty entity when there are no settings or any step throws.
        /// </summary>
        protected override SearchObjectsEntity GetSearchFilter()
        {
            // Collects a breadcrumb trail of the steps reached, sent with the crash report if
            // building the entity fails.
            StringBuilder sb = new StringBuilder();
            try
            {
                if (FilterSettings.IsNull())
                {
                    return new SearchObjectsEntity();
                }

                sb.Append(FilterSettings.ToString());

                if (FilterSettings.StatusesTypes.IsNull())
                {
                    // Statuses are cleared before the entity reads them, so a missing status list
                    // becomes an empty Statuses list.
                    ClearStatuses();
                    sb.Append("clearedStatuses/");
                }

                var entity = new SearchObjectsEntity()
                {
                    CityId = SelectedCityId ?? 0,
                    DevelopersIds = DevelopersItemsCollection.IsNotNullNorEmpty() ? DevelopersItemsCollection.Select(d => d.Entity.Id) : new List<int>(),
                    RegionsIds = RegionsItemsCollection.IsNotNullNorEmpty() ? RegionsItemsCollection.Select(x => x.Entity.Id) : new List<int>(),
                    LifeComplexesIds = LifeComplexesItemsCollection.IsNotNullNorEmpty() ? LifeComplexesItemsCollection.Select(x => x.Entity.Id) : new List<int>(),
                    MetroStationsIds = MetroItemsCollection.IsNotNullNorEmpty() ? MetroItemsCollection.Select(x => x.Entity.Id) : new List<int>(),
                    BuildingDeliveryDate = selectedTermsOfDelivery.IsNotNull() ? selectedTermsOfDelivery.Id : string.Empty,
                    BuildingType = BuildingType.Commercial,
                    Statuses = FilterSettings.IsNotNull() && FilterSettings.StatusesTypes.IsNotNullNorEmpty()
                        ? FilterSettings.StatusesTypes.Select(type => type.ToIntId()).ToList()
                        : new List<int>(),
                    PropertyType = PropertyType.Flat,
                    UniqueAdvantages = UniqueAdvantagesItemsCollection.IsNotNullNorEmpty() ? UniqueAdvantagesItemsCollection.Select(item => item.Id) : new List<string>(),
                };

                sb.Append("searchFilterCreated/");
                //Метро
                if (FilterSettings.MetroMovementType != string.Empty)
                {
                    // Distance and movement type are copied only together, and only when a
                    // movement type other than the empty string is set.
                    entity.MetroDistance = FilterSettings.MetroDistance.ToString();
                    entity.MetroMovementType = FilterSettings.MetroMovementType;
                }

                //Цена
                entity.FlatCostTo = FilterSettings.PriceTo;
                entity.FlatCostFrom = FilterSettings.PriceFrom;
                //Этажей в доме
                entity.FloorsInBuildingTo = FilterSettings.FloorsInBuildingTo;

                //Площадь
                entity.FlatAreaAllFrom = FilterSettings.AreaFrom;
                entity.FlatAreaAllTo = FilterSettings.AreaTo;

                //Этаж
                if (FilterSettings.FloorFilters.IsNotNullNorEmpty())
                {
                    // Each flag matches one fixed floor-option label exactly, so a renamed label
                    // would stop setting its flag.
                    entity.FlatFloorNotFirst = FilterSettings.FloorFilters.Any(item => item == "Не первый"); ;
                    entity.FlatFloorNotLast = FilterSettings.FloorFilters.Any(item => item == "Не последний");
                    entity.FlatFloorOnlyLast = FilterSettings.FloorFilters.Any(item => item == "Только последний");
                }

                return entity;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "method", "GetSearchFilter" }, { "track", sb.ToString() } });
                return new SearchObjectsEntity();
            }
        }

        protected override void ClearFilters(ClearFiltersMessage message)
        {
            // Clear messages carry a tab index; only index 1 clears this tab's filters.
            if (message.TabIndex != 1)
            {
                return;
            }

            base.ClearFilters(message);
        }

        /// <summary>
        /// Refreshes the button title with the number of matching offers, and does nothing while
        /// the tab is inactive.
        /// </summary>
        private async Task UpdateSearchCount()
        {
            if (!IsTabActive)
            {
                return;
            }

            try
            {
                Loading = true;
                OnSetSearchButtonState?.Invoke(false);
                ShowResultsButtonTitle = string.Empty;

                if (_cancellationTokenSource.IsNotNull())
                {
                    // Cancels the earlier request so that a slower, outdated response cannot
                    // overwrite the title.
                    _cancellationTokenSource.Cancel();
                }

                _cancellationTokenSource = new CancellationTokenSource();

                await ExceptionInterceptor.Intercept(async () =>
                {
                    // The filter entity is rebuilt on every call, so the count always reflects the
                    // current settings.
                    var result = await _searchObjectsManager.SearchCommercialObjectsCountAsync(GetSearchFilter(), _cancellationTokenSource.Token);
                    if (result.IsNotNull())
                    {
                        // Item1 is passed to the ending helper and Item2 is shown before the
                        // complex label. For example, (12, 3) gives the helper text for 12
                        // followed by ", 3 ЖК"; (0, 0) selects the not-found title.
                        if (result.Item1 > 0 || result.Item2 > 0)
                        {
                            ShowResultsButtonTitle = $"{PropertyEndingsTitleHelper.GetPlacementFormDevided(result.Item1)}, {result.Item2} ЖК";
                            OnSetSearchButtonState?.Invoke(true);
                        }
                        else
                        {
                            ShowResultsButtonTitle = "Предложений не найдено";
                            OnSetSearchButtonState?.Invoke(false);
                        }
                    }
                });

                Loading = false;
            }
            catch (AuthenticationException)
            {
                Loading = false;
                // Each caught case resets the title to the default, which lets TabChanged fetch
                // the count again on the next activation.
                ShowResultsButtonTitle = AppStrings.ShowString;
            }
            catch (OperationCanceledException)
            {
                Loading = false;
                ShowResultsButtonTitle = AppStrings.ShowString;
            }
            catch (NullReferenceException)
            {
                Loading = false;
                ShowResultsButtonTitle = AppStrings.ShowString;
            }
        }
    }
}
