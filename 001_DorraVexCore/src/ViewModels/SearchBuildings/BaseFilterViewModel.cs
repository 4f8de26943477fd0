/*
 * Holds the state and commands of a building search filter screen. It covers location, developer,
 * price, area, floors, metro distance, delivery terms, statuses and unique advantage filters,
 * shown as chip collections and text labels. Prepare loads the stored FilterSettings for the
 * subclass's SearchBuildingType and fills the chips and labels from it. Most user changes then
 * edit FilterSettings, save it through PreferencesProvider, call ClearStatuses and update the
 * matching chips or label. Pickers are other view models reached through NavigationService, or
 * bottom sheets whose callbacks apply the choice. Messenger messages clear the filters, update
 * statuses and change the city, and the subclass's GetSearchFilter turns the state into the entity
 * passed to the result screens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Data.Entity.Map;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cities;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.LifeComplexes;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Regions;
using DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters.MetroDistance;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Core.ViewModels.Statuses;
using DorraVex.Core.ViewModels.TermsOfDelivery;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// Derived classes supply SearchBuildingType and GetSearchFilter, and all the persistence and
    /// picker handling here is shared. The generic parameter is the city received on navigation.
    /// </summary>
    public abstract class BaseFilterViewModel : BasePageModel<CityEntity>
    {
        /// <summary>
        /// Resolved in the constructor. It is used for all three subscriptions and to publish
        /// CityChangedMessage from SelectCityAsync.
        /// </summary>
        private readonly IMvxMessenger mvxMessenger;

        /// <summary>
        /// The tokens are kept in fields so each subscription stays alive for as long as this view
        /// model does.
        /// </summary>
        private MvxSubscriptionToken _clearFiltersToken;
        private MvxSubscriptionToken _statusListChangedToken;
        /// <summary>
        /// Created in DoSubscribe and released in DoUnsubscribe, so city changes are only heard
        /// between those two calls.
        /// </summary>
        private MvxSubscriptionToken changeCityToken;

        /// <summary>
        /// Mirrors FilterSettings.MapArea and is read through IsMapAreaSelected and MapAreaEntity.
        /// </summary>
        private MapAreaEntity mapAreaEntity;
        /// <summary>
        /// Null until Prepare(parameter), a bundle restore, a CityChangedMessage or the fallback
        /// city set by the pickers gives it a value.
        /// </summary>
        private CityEntity selectedCity;

        private string searchQuery;
        protected ISearchObjectsManager _searchObjectsManager;

        /// <summary>
        /// Cached by ShowUniqueAdvantagesFilter so ApplyUniqueAdvantagesFilter can map chosen ids
        /// back to items. It is a deferred Select, so each enumeration builds new item view models.
        /// </summary>
        private IEnumerable<AdditionalFilters.TextIdItemViewModel> _advantages;
        /// <summary>
        /// Area bounds handed back to the area bottom sheet as its starting values, where zero
        /// means that bound is open.
        /// </summary>
        private int _areaMetersFrom;
        private int _areaMetersTo;
        private string _areaMetersValue;

        /// <summary>
        /// Default hint values per property kind. Only the flat ones are read in this class, by
        /// LivingSpaceSizeHint and PriceHint; the parking and storage ones are left for derived
        /// classes.
        /// </summary>
        protected const string DefaultCostFlat = "2 800";
        protected const int DefaultLivingSpaceSizeFlat = 18;
        /// <summary>
        /// Cached floors limit passed to the floors bottom sheet. ClearStatuses resets it to zero.
        /// </summary>
        private int _floorsInBuildingTo;
        private string _floorsInBuildingValue;
        /// <summary>
        /// Price bounds are kept in thousands, because SetPrice divides them by 1000 to show
        /// millions in the label.
        /// </summary>
        private int _priceFrom;
        private int _priceTo;
        protected const int DefaultCostParking = 800;
        protected const int DefaultSpaceSizeParking = 13;
        protected const int DefaultCostStorage = 200;
        protected const int DefaultSpaceSizeStorage = 1;

        /// <summary>
        /// Number format used by SetPrice, with a space as the group separator and a comma as the
        /// decimal separator, so 1234.5 formats as "1 234,5".
        /// </summary>
        protected NumberFormatInfo _nfi;
        private string _priceValue;
        private string _metroDistance;
        private string _statusesValue;
        /// <summary>
        /// Backing field of SelectedTermsOfDelivery. Assigning it directly skips the label and
        /// default-flag notifications that the property raises.
        /// </summary>
        protected TermsOfDeliveryEntity selectedTermsOfDelivery;

        public BaseFilterViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            // Both services are resolved from the container rather than injected, so the container
            // must be set up before any subclass is built.
            mvxMessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            PreferencesProvider = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
            // The clone is needed because the invariant culture's NumberFormat is read-only, while
            // the copy can be edited.
            _nfi = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = " ";
            _nfi.NumberDecimalSeparator = ",";
            _nfi.NumberDecimalDigits = 1;
            // Commands are wired once here. The Delete commands are also handed to each chip view
            // model so a chip can remove itself.
            SelectLifeComplexesCommand = new SafeAsyncCommand(SelectLifeComplexesAsync);
            ShowResultsCommand = new SafeAsyncCommand(ShowResultsAsync);
            SelectCityCommand = new SafeAsyncCommand(SelectCityAsync);
            SelectDevelopersCommand = new SafeAsyncCommand(SelectDeveloperAsync);
            SelectDeliveryTermsCommand = new SafeAsyncCommand(SelectDeliveryTermsAsync);
            SelectRegionsCommand = new SafeAsyncCommand(SelectRegionsAsync);
            SelectMetroCommand = new SafeAsyncCommand(SelectMetroAsync);
            SearchFilterCommand = new SafeAsyncCommand(SearchFilterAsync);
            MetroDistanceCommand = new SafeAsyncCommand(MetroDistanceFilterAsync);
            ShowAreaBottomSheetCommand = new MvxCommand(ShowAreaBottomSheet);
            ShowPriceBottomSheetCommand = new MvxCommand(ShowPriceBottomSheet);
            SelectStatusesCommand = new SafeAsyncCommand(SelectStatuses);
            SelectMapAreaCommand = new SafeAsyncCommand(SelectMapAreaAsync);

            ClearMapAreaCommand = new MvxCommand(ClearMapArea);
            // Setting an empty string clears only the label, and the stored area bounds in
            // FilterSettings keep their values.
            ClearAreaMetersFromCommand = new MvxCommand(() => { AreaMetersValue = string.Empty; });
            FloorsInBuildingCommand = new MvxCommand(ShowFloorsInBuildingBottomSheet);
            ClearMaximumPriceCommand = new MvxCommand(() => { PriceValue = string.Empty; });

            DeleteLifeComplexesCommand = new MvxCommand<SearchFilterLifeComplexItemViewModel>(DeleteLifeComplexes);
            DeleteRegionsCommand = new MvxCommand<SearchFilterRegionsItemViewModel>(DeleteRegions);
            DeleteMetroCommand = new MvxCommand<SearchFilterMetroItemViewModel>(DeleteMetroItem);
            DeleteDeveloperCommand = new MvxCommand<SearchFilterDeveloperItemViewModel>(DeleteDeveloperItem);
            DeleteMoreFilterCommand = new MvxCommand<SearchFilterMoreFilterItemViewModel>(DeleteMoreFilterItem);
            UniqueAdvantagesCommand = new MvxAsyncCommand(ShowUniqueAdvantagesFilter);
            DeleteUniqueAdvantagesCommand =
                new MvxCommand<AdditionalFilters.TextIdItemViewModel>(DeleteUniqueAdvantagesItem);

            LifeComplexesItemsCollection = new MvxObservableCollection<SearchFilterLifeComplexItemViewModel>();
            RegionsItemsCollection = new MvxObservableCollection<SearchFilterRegionsItemViewModel>();
            MetroItemsCollection = new MvxObservableCollection<SearchFilterMetroItemViewModel>();
            DevelopersItemsCollection = new MvxObservableCollection<SearchFilterDeveloperItemViewModel>();
            MoreFiltersItemsCollection = new MvxObservableCollection<SearchFilterMoreFilterItemViewModel>();
            UniqueAdvantagesItemsCollection = new MvxObservableCollection<AdditionalFilters.TextIdItemViewModel>();

            // These two subscriptions last for the object's lifetime, unlike the city subscription
            // made in DoSubscribe.
            _clearFiltersToken = mvxMessenger.Subscribe<ClearFiltersMessage>(ClearFilters);
            _statusListChangedToken = mvxMessenger.Subscribe<StatusListChangedMessage>(OnStatusListChanged);
        }

        /// <summary>
        /// Replaced as a whole by LoadFilterSettings and ClearFilters. Most members use it without
        /// a null check, so they need Prepare to have run first.
        /// </summary>
        protected FilterSettings FilterSettings { get; private set; }

        public bool IsTabActive { get; set; }

        /// <summary>
        /// Null while no city is chosen.
        /// </summary>
        public int? SelectedCityId => selectedCity?.Id;
        public bool IsCitySelected => selectedCity.IsNotNull();
        /// <summary>
        /// These flags are derived from the chip collections, so any code that changes a collection
        /// has to raise the matching flag by hand.
        /// </summary>
        public bool AnySelectedLifeComplexes => LifeComplexesItemsCollection.Any();
        public bool AnySelectedRegions => RegionsItemsCollection.Any();
        public bool AnySelectedMetro => MetroItemsCollection.Any();
        public bool AnySelectedDeveloper => DevelopersItemsCollection.Any();
        public bool AnyMoreFilterSelected => MoreFiltersItemsCollection.Any();
        public bool AnyUniqueAdvantagesSelected => UniqueAdvantagesItemsCollection.Any();

        /// <summary>
        /// True while a map area is cached; ClearMapArea clears it and LoadFilterSettings reloads
        /// it from FilterSettings.
        /// </summary>
        public bool IsMapAreaSelected => mapAreaEntity.IsNotNull();
        public MapAreaEntity MapAreaEntity => mapAreaEntity;

        /// <summary>
        /// Virtual so derived screens can show parking or storage defaults instead of the flat
        /// ones.
        /// </summary>
        public virtual string LivingSpaceSizeHint => DefaultLivingSpaceSizeFlat.ToString();
        public virtual string PriceHint => DefaultCostFlat;

        public MvxObservableCollection<SearchFilterLifeComplexItemViewModel> LifeComplexesItemsCollection { get; }
        public MvxObservableCollection<SearchFilterRegionsItemViewModel> RegionsItemsCollection { get; }
        public MvxObservableCollection<SearchFilterMetroItemViewModel> MetroItemsCollection { get; }
        public MvxObservableCollection<SearchFilterDeveloperItemViewModel> DevelopersItemsCollection { get; }
        public MvxObservableCollection<SearchFilterMoreFilterItemViewModel> MoreFiltersItemsCollection { get; }
        public MvxObservableCollection<AdditionalFilters.TextIdItemViewModel> UniqueAdvantagesItemsCollection { get; }

        public ISafeAsyncCommand SelectLifeComplexesCommand { get; }
        public IMvxCommand<SearchFilterLifeComplexItemViewModel> DeleteLifeComplexesCommand { get; }
        public IMvxCommand<SearchFilterRegionsItemViewModel> DeleteRegionsCommand { get; }
        public IMvxCommand<SearchFilterMetroItemViewModel> DeleteMetroCommand { get; }
        public IMvxCommand<SearchFilterDeveloperItemViewModel> DeleteDeveloperCommand { get; }
        public IMvxCommand<SearchFilterMoreFilterItemViewModel> DeleteMoreFilterCommand { get; }

        public ISafeAsyncCommand ShowResultsCommand { get; }
        public ISafeAsyncCommand SelectCityCommand { get; }
        public ISafeAsyncCommand SelectDevelopersCommand { get; }
        public ISafeAsyncCommand SelectDeliveryTermsCommand { get; }
        public ISafeAsyncCommand SearchFilterCommand { get; }

        public ISafeAsyncCommand SelectMapAreaCommand { get; }
        public ISafeAsyncCommand SelectRegionsCommand { get; }
        public ISafeAsyncCommand SelectMetroCommand { get; }
        public IMvxCommand ShowAreaBottomSheetCommand { get; }
        public IMvxCommand ShowPriceBottomSheetCommand { get; }
        public IMvxCommand SelectStatusesCommand { get; }

        public IMvxCommand ClearMapAreaCommand { get; }
        public IMvxCommand ClearAreaMetersFromCommand { get; }
        public IMvxCommand FloorsInBuildingCommand { get; }
        public IMvxCommand ClearMaximumPriceCommand { get; }

        public ISafeAsyncCommand MetroDistanceCommand { get; }
        public IMvxCommand UniqueAdvantagesCommand { get; }
        public IMvxCommand<AdditionalFilters.TextIdItemViewModel> DeleteUniqueAdvantagesCommand { get; }

        private string _showResultsButtonTitle;

        public virtual string ShowResultsButtonTitle
        {
            // A null backing value means the title was never set, and the shared show string is
            // used instead.
            get => _showResultsButtonTitle ?? AppStrings.ShowString;
            protected set => SetProperty(ref _showResultsButtonTitle, value);
        }

        public string CityString => AppStrings.CityString;
        public string AllLcString => AppStrings.AllLcString;
        public string DistrictString => AppStrings.DistrictString;
        public string SubwayString => AppStrings.SubwayString;
        public string MapAreaString => AppStrings.MapAreaString;
        public string FullCostString => AppStrings.CostTitleString;
        public string LivingSpaceSizeString => AppStrings.LivingSpaceString;
        public string CompletionYearString => AppStrings.CompletionYearString;
        public string SearchQueryHintString => AppStrings.SeachHintString;
        public string FromString => AppStrings.FromString;
        public string ToLabel => AppStrings.ToStr;
        public string DevelopersString => AppStrings.DevelopersString;
        public string TermsOfDeliveryString => AppStrings.TermsOfDeliveryString;
        public string KeysDateString => AppStrings.KeysDateString;
        public string MoreFiltersString => AppStrings.MoreFilters;
        public string MetroDistanceString => AppStrings.MetroDistance;
        public string SubsidiesString => AppStrings.SubsidiesString;
        public string MilitaryMortgageString => AppStrings.MilitaryMortgageString;
        public string EuroString => AppStrings.Euro;
        public string FloorString => AppStrings.FloorString;
        public string FinishString => AppStrings.FinishString;
        public string DoesntMetterString => AppStrings.DoesntMetter;
        public string CeilingHeightString => AppStrings.CeilingHeigthTitleString;
        public string PereustupkaString => AppStrings.PereustupkaString;
        public string LocationString => AppStrings.LocationString;
        public string UniqueAdvantagesString => AppStrings.UniqueAdvantagesString;
        public string StatusesString => AppStrings.StatusesString;
        public string ApartmentString => AppStrings.ApartmentsFilter;
        public string FloorsInBuildingString => AppStrings.FloorsInBuilding;
        public string AreaMeterCostString => AppStrings.AreaMeterCost;
        public string KitchenAreaString => AppStrings.KitchenArea;

        public string SelectedCityName => selectedCity?.Name;

        public string AreaMetersValue
        {
            get => _areaMetersValue;
            // Any non-empty value gets a space and AppStrings.AreaString appended, so callers pass
            // only the numeric part, such as "от 30" or "до 60". An empty value stays empty.
            set => SetProperty(ref _areaMetersValue,
                value.IsNotNullNorEmpty() ? value + " " + AppStrings.AreaString : string.Empty);
        }

        public string FloorsInBuildingValue
        {
            get => _floorsInBuildingValue;
            set => SetProperty(ref _floorsInBuildingValue, value);
        }

        public string PriceValue
        {
            get => _priceValue;
            set => SetProperty(ref _priceValue, value);
        }

        public string SearchQuery
        {
            get => searchQuery;
            set => SetProperty(ref searchQuery, value);
        }

        public string MetroDistance
        {
            get => _metroDistance;
            set => SetProperty(ref _metroDistance, value);
        }

        public string StatusesValue
        {
            get => _statusesValue;
            set => SetProperty(ref _statusesValue, value);
        }

        /// <summary>
        /// The setter keeps DeliveryTermsName and IsDeliveryTermsDefault in step with the field.
        /// </summary>
        protected TermsOfDeliveryEntity SelectedTermsOfDelivery
        {
            get => selectedTermsOfDelivery;
            set
            {
                SetProperty(ref selectedTermsOfDelivery, value);
                RaisePropertyChanged(() => DeliveryTermsName);
                RaisePropertyChanged(() => IsDeliveryTermsDefault);
            }
        }

        /// <summary>
        /// With no terms selected, the label shows the DoesntMetter string and the default flag is
        /// true.
        /// </summary>
        public string DeliveryTermsName => selectedTermsOfDelivery?.Name ?? AppStrings.DoesntMetter;
        public bool IsDeliveryTermsDefault => selectedTermsOfDelivery?.IsDefault ?? true;

        protected IPreferencesProvider PreferencesProvider { get; }
        protected abstract BuildingType SearchBuildingType { get; }

        /// <summary>
        /// Loads the stored settings each time the view model is prepared. The city arrives
        /// separately through Prepare(parameter).
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            LoadFilterSettings();
        }

        /// <summary>
        /// Only the selected city goes into the bundle, because the filter state comes back from
        /// PreferencesProvider instead.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            bundle.Write(selectedCity);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // Restores the city written by SaveStateToBundle.
            selectedCity = state.Read<CityEntity>();
        }

        /// <summary>
        /// Only stores the navigation city; no change notification is raised here.
        /// </summary>
        public override void Prepare(CityEntity parameter)
        {
            selectedCity = parameter;
        }

        /// <summary>
        /// Virtual so derived screens can restore their own fields from the settings just loaded. A
        /// zero floors limit leaves FloorsInBuildingValue as it was, while the cached limit is
        /// always overwritten.
        /// </summary>
        public virtual void PrepareFilterSettings(FilterSettings settings)
        {
            if (settings.FloorsInBuildingTo != 0)
            {
                FloorsInBuildingValue = $"до {settings.FloorsInBuildingTo}";
            }

            _floorsInBuildingTo = settings.FloorsInBuildingTo;

            // Stored advantages are (id, name) tuples, and each becomes a chip wired to the delete
            // command. Missing or empty ones clear the chips.
            if (settings.UniqueAdvantages.IsNotNullNorEmpty())
            {
                UniqueAdvantagesItemsCollection.ReplaceWith(settings.UniqueAdvantages.Select(item =>
                    new AdditionalFilters.TextIdItemViewModel(item.Item1, item.Item2, DeleteUniqueAdvantagesCommand)));
            }
            else
            {
                UniqueAdvantagesItemsCollection.Clear();
            }
        }

        public override void DoSubscribe()
        {
            base.DoSubscribe();
            // Paired with DoUnsubscribe, which releases this same token.
            changeCityToken = mvxMessenger.Subscribe<CityChangedMessage>(CityChanged);
        }

        public override void DoUnsubscribe()
        {
            base.DoUnsubscribe();
            mvxMessenger.Unsubscribe<CityChangedMessage>(changeCityToken);
        }

        /// <summary>
        /// Runs from Prepare and again at the end of ClearFilters. Apart from the more-filters
        /// chips, the chip collections are appended to rather than replaced, so callers must empty
        /// them first, as ClearFilters does.
        /// </summary>
        private void LoadFilterSettings()
        {
            FilterSettings = PreferencesProvider.GetFilterSettings(SearchBuildingType);

            // The property type is forced to Flat on every load, whatever was stored.
            FilterSettings.PropertyType = PropertyType.Flat;
            PrepareFilterSettings(FilterSettings);

            // SetPrice caches the bounds for the price sheet and builds the price label, and
            // SetStatuses builds the statuses label.
            SetPrice(FilterSettings.PriceFrom, FilterSettings.PriceTo);
            SetStatuses(FilterSettings.StatusesTypes);
            
            // Reset first so the area parts below build from an empty label.
            AreaMetersValue = string.Empty;

            if (FilterSettings.AreaFrom != 0)
            {
                AreaMetersValue +=  $"от {FilterSettings.AreaFrom} ";
            }

            if (FilterSettings.AreaTo != 0)
            {
                AreaMetersValue += $"до {FilterSettings.AreaTo}";
            }

            // Cached so the area bottom sheet opens with the stored bounds.
            _areaMetersFrom = FilterSettings.AreaFrom;
            _areaMetersTo = FilterSettings.AreaTo;
            mapAreaEntity = FilterSettings.MapArea;

            // Null lists are swapped for empty ones on the settings object itself, so later Add,
            // Remove and ReplaceWith calls on FilterSettings lists do not meet null.
            FilterSettings.Developers = FilterSettings.Developers ?? new List<DeveloperEntity>();
            var developers = FilterSettings.Developers.Select(developer =>
                new SearchFilterDeveloperItemViewModel(developer, DeleteDeveloperCommand)).ToArray();
            DevelopersItemsCollection.AddRange(developers);
            
            // Both per-kind lists get non-null values before MoreFiltersTypes is read.
            FilterSettings.MoreFiltersTypesFlats = FilterSettings.MoreFiltersTypesFlats ?? new List<MoreFiltersType>();
            FilterSettings.MoreFiltersTypesParkings = FilterSettings.MoreFiltersTypesParkings ?? new List<MoreFiltersType>();
            var moreFilterSelected = FilterSettings.MoreFiltersTypes.Select(filter =>
                new SearchFilterMoreFilterItemViewModel(filter, DeleteMoreFilterCommand)).ToArray();

            // More-filters chips are replaced rather than appended, unlike the other chip kinds
            // loaded here.
            MoreFiltersItemsCollection.Clear();
            MoreFiltersItemsCollection.AddRange(moreFilterSelected);

            FilterSettings.Metro = FilterSettings.Metro ?? new List<MetroEntity>();
            var metroSelected =
                FilterSettings.Metro.Select(metroEntity =>
                        new SearchFilterMetroItemViewModel(metroEntity, DeleteMetroCommand))
                    .ToArray();

            MetroItemsCollection.AddRange(metroSelected);

            FilterSettings.Regions = FilterSettings.Regions ?? new List<RegionEntity>();
            var regionsSelected = FilterSettings.Regions?.Select(region =>
                    new SearchFilterRegionsItemViewModel(region, DeleteRegionsCommand)).ToArray() ??
                                  Array.Empty<SearchFilterRegionsItemViewModel>();

            RegionsItemsCollection.AddRange(regionsSelected);

            FilterSettings.LifeComplexes = FilterSettings.LifeComplexes ?? new List<LifeComplexEntity>();
            var lifeComplexesSelected =
                FilterSettings.LifeComplexes?.Select(lifeComplex =>
                        new SearchFilterLifeComplexItemViewModel(lifeComplex, DeleteLifeComplexesCommand)).ToArray() ??
                Array.Empty<SearchFilterLifeComplexItemViewModel>();

            LifeComplexesItemsCollection.AddRange(lifeComplexesSelected);

            // Only the exact value "пешком" counts as walking, and any other non-empty movement
            // type is labelled as transport. The minutes part passes FilterSettings.MetroDistance
            // and three minute templates to GetSomethingForm.
            if (FilterSettings.MetroMovementType.IsNotNullNorEmpty())
            {
                MetroDistance = (FilterSettings.MetroMovementType == "пешком" ? "Пешком, " : "На транспорте, ")
                                + PropertyEndingsTitleHelper.GetSomethingForm(FilterSettings.MetroDistance,
                                    AppStrings.MinutesCountTemplate,
                                    AppStrings.MinuteCountTemplate,
                                    AppStrings.MinutesCountFewTemplate);
            }

            // Goes through the property so the delivery terms label and default flag are raised.
            SelectedTermsOfDelivery = FilterSettings.TermsOfDelivery;
        }

        /// <summary>
        /// Opens the residential complex picker with the current chips preselected. Without a city,
        /// a fixed fallback city with Id 1 is set and reported first, because the picker needs a
        /// CityId; the district, metro, search and developer pickers repeat this step.
        /// </summary>
        private async Task SelectLifeComplexesAsync()
        {
            if (!IsCitySelected)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_ChooseCityForContinueSearch");
                selectedCity = new CityEntity
                {
                    Id = 1, Name = "Санкт-Петербург", Latitude = 59.93863, Longitude = 30.31413
                };

                await RaisePropertyChanged(() => IsCitySelected);
                await RaisePropertyChanged(() => SelectedCityId);
            }

            // The current chips become preselected items for the picker.
            var selectedComplexes = LifeComplexesItemsCollection.Select(vm => new LifeComplexItemViewModel(vm.Entity, isSelected: true)).ToList();

            // PropType is the SearchPropertyType of a NewBuildingsFilterViewModel and Flat for any
            // other subclass.
            var navParams = new SelectLifeComplexesNavigationArgs
            {
                CityId = selectedCity.Id,
                SelectedComplexes = selectedComplexes,
                LCsType = SearchBuildingType,
                PropType = this is NewBuildingsFilterViewModel newBuildingsFilterViewModel ? newBuildingsFilterViewModel.SearchPropertyType : PropertyType.Flat
            };
            
            var complexesReceived = await NavigationService.Navigate<SelectLifeComplexesViewModel, SelectLifeComplexesNavigationArgs, List<LifeComplexItemViewModel>>(navParams);
            // Names are compared in order, so chips [A, B] against a returned [B, A] still count
            // as a change and are rebuilt and saved. When nothing changed, nothing is saved or
            // reset.
            if (!complexesReceived.Select(vm => vm.Entity.Name).SequenceEqual(LifeComplexesItemsCollection.Select(item => item.Name)))
            {
                LifeComplexesItemsCollection.Clear();
                // The stored list is updated before the save, so the saved settings match the
                // returned picks. The list is non-null because LoadFilterSettings ensured it.
                FilterSettings.LifeComplexes.ReplaceWith(complexesReceived.Select(vm => vm.Entity));
                PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                // A location change resets the statuses and the floors limit through
                // ClearStatuses.
                ClearStatuses();
                var selectedResidentialComplexes = complexesReceived.Select(vm => 
                    new SearchFilterLifeComplexItemViewModel(vm.Entity, DeleteLifeComplexesCommand));

                LifeComplexesItemsCollection.AddRange(selectedResidentialComplexes);
                // Analytics keys are the complex names, each with the constant value "1", and
                // ToDictionary needs those names to be distinct.
                var chosenLifeComplexes = complexesReceived.ToDictionary(kv => kv.Entity.Name, kv => "1");
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_AllResidentialsCX", chosenLifeComplexes);
                RaisePropertyChanged(() => AnySelectedLifeComplexes);
            }
        }

        /// <summary>
        /// Same flow as SelectLifeComplexesAsync, for districts. Here the button event is reported
        /// before navigation, whether or not anything changes.
        /// </summary>
        private async Task SelectRegionsAsync()
        {
            if (!IsCitySelected)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_ChooseCityForContinueSearch");
                selectedCity = new CityEntity
                {
                    Id = 1, Name = "Санкт-Петербург", Latitude = 59.93863, Longitude = 30.31413
                };

                await RaisePropertyChanged(() => IsCitySelected);
                await RaisePropertyChanged(() => SelectedCityId);
            }

            var selectedRegions = RegionsItemsCollection.Select(vm => new RegionItemViewModel(vm.Entity, isSelected: true)).ToList();

            var navParams = new SelectRegionsNavigationArgs
            {
                CityId = selectedCity.Id,
                SelectedRegions = selectedRegions
            };

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Area");
            var regionsReceived = await NavigationService.Navigate<SelectRegionsViewModel, SelectRegionsNavigationArgs, List<RegionItemViewModel>>(navParams);
            // Ordered name comparison, as in SelectLifeComplexesAsync.
            if (!regionsReceived.Select(vm => vm.Entity.Name).SequenceEqual(RegionsItemsCollection.Select(item => item.Name)))
            {
                RegionsItemsCollection.Clear();
                FilterSettings.Regions.ReplaceWith(regionsReceived.Select(vm => vm.Entity));
                PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                ClearStatuses();
                var selectedRegionsItems = regionsReceived.Select(vm => 
                    new SearchFilterRegionsItemViewModel(vm.Entity, DeleteRegionsCommand));
                RegionsItemsCollection.AddRange(selectedRegionsItems);
                RaisePropertyChanged(() => AnySelectedRegions);
            }
        }

        /// <summary>
        /// Same picker flow for metro stations.
        /// </summary>
        private async Task SelectMetroAsync()
        {
            if (!IsCitySelected)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_ChooseCityForContinueSearch");
                selectedCity = new CityEntity
                {
                    Id = 1, Name = "Санкт-Петербург", Latitude = 59.93863, Longitude = 30.31413
                };

                await RaisePropertyChanged(() => IsCitySelected);
                await RaisePropertyChanged(() => SelectedCityId);
            }

            var selectedMetro = MetroItemsCollection.Select(vm => new MetroItemViewModel(vm.Entity, isSelected: true)).ToList();

            var navParams = new SelectMetroNavigationArgs
            {
                CityId = selectedCity.Id,
                SelectedMetro = selectedMetro
            };

            var metroReceived = await NavigationService.Navigate<SelectMetroViewModel, SelectMetroNavigationArgs, List<MetroItemViewModel>>(navParams);
            if (!metroReceived.Select(vm => vm.Entity.Name).SequenceEqual(MetroItemsCollection.Select(item => item.Name)))
            {
                MetroItemsCollection.Clear();
                FilterSettings.Metro.ReplaceWith(metroReceived.Select(vm => vm.Entity));
                PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                ClearStatuses();
                var selectedMetroItems = metroReceived.Select(vm => 
                    new SearchFilterMetroItemViewModel(vm.Entity, DeleteMetroCommand));
                MetroItemsCollection.AddRange(selectedMetroItems);
                // Analytics keys are station ids with their names as values, and ToDictionary
                // needs the ids to be distinct.
                var chosenMetro = metroReceived.ToDictionary(kv => kv.Entity.Id.ToString(), kv => kv.Entity.Name);
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Metro", chosenMetro);
                RaisePropertyChanged(() => AnySelectedMetro);
            }
        }

        /// <summary>
        /// Opens free-text search and adds the single hit to the matching filter kind. Only the
        /// developer branch checks whether the item is already selected; in the other branches,
        /// choosing the same item again adds another entry.
        /// </summary>
        private async Task SearchFilterAsync()
        {
            if (!IsCitySelected)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_ChooseCityForContinueSearch");
                selectedCity = new CityEntity
                {
                    Id = 1, Name = "Санкт-Петербург", Latitude = 59.93863, Longitude = 30.31413
                };

                await RaisePropertyChanged(() => IsCitySelected);
                await RaisePropertyChanged(() => SelectedCityId);
            }

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_field_SearchString");
            // The search screen gets only the building type, and its result is one item with a
            // Type, Id and Title.
            var result = await NavigationService.Navigate<SearchFilterViewModel, BuildingType,
                SearchFilterItemViewModel>(SearchBuildingType);

            // Null means the search closed without a result, so nothing changes.
            if (result == null)
            {
                return;
            }

            switch (result.Type)
            {
                // Entities built here carry only the Id and Title of the result.
                case SearchFilterItemType.Object:
                    var residentialComplex = new LifeComplexEntity{Id = result.Id, Name = result.Title};
                    FilterSettings.LifeComplexes.Add(residentialComplex);
                    PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                    ClearStatuses();
                    LifeComplexesItemsCollection.Add(new SearchFilterLifeComplexItemViewModel(residentialComplex, 
                        DeleteLifeComplexesCommand)
                    );
                    RaisePropertyChanged(() => AnySelectedLifeComplexes);
                    break;
                case SearchFilterItemType.Area:
                    var regionEntity = new RegionEntity{Id = result.Id, Name = result.Title};
                    FilterSettings.Regions.Add(regionEntity);
                    PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                    ClearStatuses();
                    RegionsItemsCollection.Add(new SearchFilterRegionsItemViewModel(regionEntity,
                        DeleteRegionsCommand)
                    );
                    RaisePropertyChanged(() => AnySelectedRegions);
                    break;
                case SearchFilterItemType.Metro:
                    var metroEntity = new MetroEntity{Id = result.Id, Name = result.Title};
                    FilterSettings.Metro.Add(metroEntity);
                    PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                    ClearStatuses();
                    MetroItemsCollection.Add(new SearchFilterMetroItemViewModel(metroEntity, DeleteMetroCommand));
                    RaisePropertyChanged(() => AnySelectedMetro);
                    break;
                case SearchFilterItemType.Developer:
                    // Reuses a stored developer with the same name, otherwise builds a new one
                    // from the result.
                    var developerEntity = FilterSettings.Developers?.FirstOrDefault(item => item.Name == result.Title)
                                          ?? new DeveloperEntity {Id = result.Id, Name = result.Title};
                    if (FilterSettings.Developers.IsNotNull())
                    {
                        if (!FilterSettings.Developers.Contains(developerEntity))
                        {
                            FilterSettings.Developers.Add(developerEntity);
                        }
                    }
                    else
                    {
                        FilterSettings.Developers = new List<DeveloperEntity>{ developerEntity };
                    }
                    
                    PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                    // This branch calls FilterSettings.ClearStatuses directly instead of
                    // ClearStatuses, so the floors limit and the statuses label are not reset
                    // here.
                    FilterSettings.ClearStatuses();
                    // A developer whose name is already shown gets no second chip, and an
                    // already stored entity is reused rather than added again above.
                    if (DevelopersItemsCollection.IsNotNull() && 
                        DevelopersItemsCollection.FirstOrDefault(item => item.Entity.Name == result.Title) == null)
                    {
                        DevelopersItemsCollection.Add(new SearchFilterDeveloperItemViewModel(developerEntity,
                            DeleteDeveloperCommand)
                        );   
                    }

                    RaisePropertyChanged(() => AnySelectedDeveloper);
                    break;
            }
        }

        private async Task SelectCityAsync()
        {
            // The chosen city is broadcast; nothing is when the picker is left without a choice.
            // This view model, like other subscribers, picks it up in CityChanged rather than here.
            var response = await NavigationService.Navigate<SelectCityViewModel, CityEntity, List<CityItemViewModel>>(selectedCity);
            var city = response?.FirstOrDefault()?.Entity;
            if (city == null)
                return;
            mvxMessenger.Publish(new CityChangedMessage(this, city));
        }

        /// <summary>
        /// Same picker flow for developers. The picker is given the property type's description
        /// value instead of a city id, though a fallback city is still set here.
        /// </summary>
        private async Task SelectDeveloperAsync()
        {
            if (!IsCitySelected)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_ChooseCityForContinueSearch");
                selectedCity = new CityEntity
                {
                    Id = 1, Name = "Санкт-Петербург", Latitude = 59.93863, Longitude = 30.31413
                };

                await RaisePropertyChanged(() => IsCitySelected);
                await RaisePropertyChanged(() => SelectedCityId);
            }

            var selectedDevelopers = DevelopersItemsCollection.Select(vm => new SelectableDeveloperItemViewModel(vm.Entity, isSelected: true)).ToList();

            var navParams = new SelectDevelopersNavigationArgs
            {
                type = FilterSettings.PropertyType.GetDescriptionValue(),
                ViewModels = selectedDevelopers
            };

            var developersReceived =
                await NavigationService.Navigate<SelectDevelopersViewModel, SelectDevelopersNavigationArgs,
                    List<SelectableDeveloperItemViewModel>>(navParams);

            // Ordered name comparison, so an unchanged selection skips saving and analytics.
            if (!developersReceived.Select(vm => vm.Entity.Name).SequenceEqual(DevelopersItemsCollection.Select(item => item.Name)))
            {
                DevelopersItemsCollection.Clear();
                FilterSettings.Developers.ReplaceWith(developersReceived.Select(vm => vm.Entity));
                PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                ClearStatuses();
                var selectedDevelopersItems = developersReceived.Select(vm => 
                    new SearchFilterDeveloperItemViewModel(vm.Entity, DeleteDeveloperCommand));
                DevelopersItemsCollection.AddRange(selectedDevelopersItems);
                // Analytics keys are developer ids, and ToDictionary needs them to be distinct.
                var chosenDevelopers = developersReceived.ToDictionary(kv => kv.Entity.Id.ToString(), kv => kv.Entity.Name);
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Developer", chosenDevelopers);
                RaisePropertyChanged(() => AnySelectedDeveloper);
            }
        }

        /// <summary>
        /// Whatever the picker returns, null included, is stored and saved. Reassigning
        /// SelectedTermsOfDelivery afterwards raises the label and the default flag.
        /// </summary>
        private async Task SelectDeliveryTermsAsync()
        {
            FilterSettings.TermsOfDelivery = await NavigationService.Navigate<TermsOfDeliveryViewModel, 
                TermsOfDeliveryEntity, TermsOfDeliveryEntity>(SelectedTermsOfDelivery);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_ResidentialCompleteDate");
            SelectedTermsOfDelivery = FilterSettings.TermsOfDelivery;
            ClearStatuses();
        }

        /// <summary>
        /// Fetches the advantage pairs for this building type on every open and shows a bottom
        /// sheet with the stored ones preselected by id. The sheet's result goes to
        /// ApplyUniqueAdvantagesFilter.
        /// </summary>
        private async Task ShowUniqueAdvantagesFilter()
        {
            var response = await _searchObjectsManager.GetAdvantages(SearchBuildingType);
            // Keys become the ids and values the names of the advantage items.
            _advantages = response.Select(item =>
                new AdditionalFilters.TextIdItemViewModel(item.Key, item.Value, DeleteUniqueAdvantagesCommand));
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowUniqueAdvancesBottomSheet(
                _advantages.Select(item => new SelectableFeedItemViewModel<string>(item.Id, item.Name,
                    FilterSettings.UniqueAdvantages.IsNotNull() && FilterSettings.UniqueAdvantages.Any(selectedItem =>
                        selectedItem.Item1 == item.Id))),
                ApplyUniqueAdvantagesFilter);
        }

        /// <summary>
        /// A non-null selection replaces the chips with the cached items whose ids match, in
        /// selection order, and rewrites the stored (id, name) tuples from those chips. A null
        /// selection clears both. Either way the settings are saved and statuses reset.
        /// </summary>
        private void ApplyUniqueAdvantagesFilter(IEnumerable<string> itemsSelected)
        {
            if (itemsSelected.IsNotNull())
            {
                // Each chosen id becomes a key with the constant value "1", and ToDictionary needs
                // the ids to be distinct.
                var chosenAdvantages = itemsSelected.ToDictionary(item => item, item => "1");
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_UniqueAdvantages", chosenAdvantages);
                // Relies on _advantages having been set by ShowUniqueAdvantagesFilter before the
                // sheet returns.
                UniqueAdvantagesItemsCollection.ReplaceWith(itemsSelected.Select(itemSelected =>
                    _advantages.FirstOrDefault(item => item.Id == itemSelected)));
                FilterSettings.UniqueAdvantages = UniqueAdvantagesItemsCollection
                    .Select(item => new Tuple<string, string>(item.Id, item.Name)).ToList();
            }
            else
            {
                UniqueAdvantagesItemsCollection.Clear();
                FilterSettings.UniqueAdvantages = new List<Tuple<string, string>>();
            }

            RaisePropertyChanged(() => AnyUniqueAdvantagesSelected);

            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
        }

        /// <summary>
        /// Removes the first stored tuple with the chip's id, saves, and then removes the chip
        /// itself.
        /// </summary>
        private void DeleteUniqueAdvantagesItem(AdditionalFilters.TextIdItemViewModel item)
        {
            var unique = FilterSettings.UniqueAdvantages
                .FirstOrDefault(i => i.Item1 == item.Id);
            FilterSettings.UniqueAdvantages.Remove(unique);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            UniqueAdvantagesItemsCollection.Remove(item);
            RaisePropertyChanged(() => AnyUniqueAdvantagesSelected);
        }

        /// <summary>
        /// Both supported building types open the same results screen with the filter from
        /// GetSearchFilter. Any other type throws ArgumentOutOfRangeException.
        /// </summary>
        private async Task ShowResultsAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_ShowSearchResults");
            var searchEntity = GetSearchFilter();

            var searchResultsNavigationArgs = new SearchResultsNavigationArgs(searchEntity, false);

            switch (searchEntity.BuildingType)
            {
                case BuildingType.New:
                    await NavigationService.Navigate<SearchResultsViewModel, SearchResultsNavigationArgs>(searchResultsNavigationArgs);
                    break;

                case BuildingType.Commercial:
                    await NavigationService.Navigate<SearchResultsViewModel, SearchResultsNavigationArgs>(searchResultsNavigationArgs);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Opens the metro distance picker seeded with the stored movement type and minutes. When
        /// no label is shown, the distance sent is -1, the same value stored when this filter is
        /// cleared below.
        /// </summary>
        private async Task MetroDistanceFilterAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Metro_distance");

            var navArgs = new MetroDistanceNavigationArgs
            {
                MetroMovementType = FilterSettings.MetroMovementType,
                MetroDistance = string.IsNullOrEmpty(MetroDistance) ? -1 : FilterSettings.MetroDistance
            };

            // The result pairs a walking flag with the minutes as text.
            var response = await NavigationService.Navigate<MetroDistanceViewModel,
                MetroDistanceNavigationArgs, Tuple<bool, string>>(navArgs);

            // Item2 is parsed with int.Parse, so it must be numeric, and Item1 true means walking.
            // For example, (true, "10") stores 10 and "пешком" and shows the walking label with
            // the form for 10 minutes.
            if (response.Item2.IsNotNullNorEmpty())
            {
                FilterSettings.MetroDistance = int.Parse(response.Item2);
                FilterSettings.MetroMovementType = response.Item1 ? "пешком" : "на транспорте";
                MetroDistance =
                    (response.Item1 ? "Пешком, " : "На транспорте, ")
                    + PropertyEndingsTitleHelper.GetSomethingForm(FilterSettings.MetroDistance,
                        AppStrings.MinutesCountTemplate,
                        AppStrings.MinuteCountTemplate,
                        AppStrings.MinutesCountFewTemplate);
            }
            else if (MetroDistance.IsNotNullNorEmpty())
            {
                // Reached when the picker returns no minutes while a distance was shown. The
                // distance goes back to -1, and the movement type and label are emptied. If
                // neither was set, only the save and ClearStatuses below take effect.
                FilterSettings.MetroDistance = -1;
                FilterSettings.MetroMovementType = string.Empty;
                MetroDistance = string.Empty;
            }

            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
        }

        /// <summary>
        /// Opens the map screen with the current filter as SearchEntity; nothing is read back from
        /// it here.
        /// </summary>
        private async Task SelectMapAreaAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_MapArea");
            var searchEntity = GetSearchFilter();
            await NavigationService.Navigate<MapSearchResultViewModel, MapSearchEntity>(new MapSearchEntity
            {
                BuildingType = searchEntity.BuildingType,
                SearchEntity = searchEntity,
                MainScreen = true
            });
        }

        /// <summary>
        /// Each derived screen turns the current state into the entity used by the results and map
        /// screens.
        /// </summary>
        protected abstract SearchObjectsEntity GetSearchFilter();

        /// <summary>
        /// Clears both the cached and the stored map area, saves and resets statuses. CityChanged
        /// reaches this through ClearMapAreaCommand.
        /// </summary>
        private void ClearMapArea()
        {
            mapAreaEntity = null;
            FilterSettings.MapArea = mapAreaEntity;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            RaisePropertyChanged(() => IsMapAreaSelected);
        }

        /// <summary>
        /// Handles ClearFiltersMessage by reloading settings from storage, resetting the cached
        /// bounds and labels and emptying every chip collection. ClearMapArea then saves with no
        /// map area, and LoadFilterSettings reads the settings once more to refill chips and
        /// labels. The collections must be emptied first because LoadFilterSettings appends to most
        /// of them. Virtual so derived screens can reset their own state.
        /// </summary>
        protected virtual void ClearFilters(ClearFiltersMessage message)
        {
            FilterSettings = PreferencesProvider.GetFilterSettings(SearchBuildingType);
            PrepareFilterSettings(FilterSettings);
            PriceValue = string.Empty;
            StatusesValue = string.Empty;

            _priceTo = 0;
            _priceFrom = 0;
            AreaMetersValue = string.Empty;
            _areaMetersFrom = 0;
            _areaMetersTo = 0;
            // Taken from the freshly read settings, then set to null again by ClearMapArea below.
            mapAreaEntity = FilterSettings.MapArea;

            MoreFiltersItemsCollection.Clear();
            UniqueAdvantagesItemsCollection.Clear();

            MetroItemsCollection.Clear();
            RegionsItemsCollection.Clear();
            LifeComplexesItemsCollection.Clear();

            DevelopersItemsCollection.Clear();
            // Adds nothing, since the collection is already empty after Clear.
            DevelopersItemsCollection.AddRange(Array.Empty<SearchFilterDeveloperItemViewModel>());
            MetroDistance = string.Empty;
            SelectedTermsOfDelivery = null;

            ClearMapArea();
            LoadFilterSettings();
            // Raised for every property because many labels and flags changed at once.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Each delete removes the chip's entity from the stored list, saves, resets statuses and
        /// removes the chip. The removal from the stored list matches by the entity type's Equals.
        /// </summary>
        private void DeleteLifeComplexes(SearchFilterLifeComplexItemViewModel item)
        {
            FilterSettings.LifeComplexes.Remove(item.Entity);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            LifeComplexesItemsCollection.Remove(item);
            RaisePropertyChanged(() => AnySelectedLifeComplexes);
        }

        private void DeleteRegions(SearchFilterRegionsItemViewModel item)
        {
            FilterSettings.Regions.Remove(item.Entity);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            RegionsItemsCollection.Remove(item);
            RaisePropertyChanged(() => AnySelectedRegions);
        }

        private void DeleteMetroItem(SearchFilterMetroItemViewModel item)
        {
            FilterSettings.Metro.Remove(item.Entity);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            MetroItemsCollection.Remove(item);
            RaisePropertyChanged(() => AnySelectedMetro);
        }

        private void DeleteDeveloperItem(SearchFilterDeveloperItemViewModel item)
        {
            FilterSettings.Developers.Remove(item.Entity);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            DevelopersItemsCollection.Remove(item);
            RaisePropertyChanged(() => AnySelectedDeveloper);
        }

        /// <summary>
        /// Same steps for a more-filters chip, which is removed by its MoreFiltersType value.
        /// </summary>
        private void DeleteMoreFilterItem(SearchFilterMoreFilterItemViewModel item)
        {
            FilterSettings.MoreFiltersTypes.Remove(item.MoreFiltersType);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            MoreFiltersItemsCollection.Remove(item);
            RaisePropertyChanged(() => AnyMoreFilterSelected);
        }

        /// <summary>
        /// Handles CityChangedMessage from any publisher, SelectCityAsync included. Only the chip
        /// collections are emptied here, and the FilterSettings lists keep their entries; unique
        /// advantage chips are kept as well. The map area is cleared through ClearMapAreaCommand,
        /// which also saves and resets statuses.
        /// </summary>
        protected void CityChanged(CityChangedMessage obj)
        {
            selectedCity = obj.CityEntity;
            RaisePropertyChanged(() => SelectedCityName);

            RegionsItemsCollection.Clear();
            LifeComplexesItemsCollection.Clear();
            MetroItemsCollection.Clear();
            DevelopersItemsCollection.Clear();
            MoreFiltersItemsCollection.Clear();
            RaisePropertyChanged(() => AnySelectedRegions);
            RaisePropertyChanged(() => AnySelectedLifeComplexes);
            RaisePropertyChanged(() => AnySelectedMetro);
            RaisePropertyChanged(() => AnySelectedDeveloper);
            RaisePropertyChanged(() => AnyMoreFilterSelected);
            ClearMapAreaCommand.Execute();
        }

        /// <summary>
        /// Seeds the floors sheet with the cached limit, and the sheet calls
        /// ApplyFloorsInBuildingFilter with the new value.
        /// </summary>
        private void ShowFloorsInBuildingBottomSheet()
        {
            Mvx.IoCProvider.Resolve<IBottomSheetService>()
                .ShowFloorsInBuildingFilterBottomSheet(ApplyFloorsInBuildingFilter, _floorsInBuildingTo);
        }

        /// <summary>
        /// The cached limit and label are set after ClearStatuses because ClearStatuses zeroes
        /// them; in the other order, the new limit would be wiped. For example, to = 12 gives the
        /// label "до 12" and to = 0 an empty label.
        /// </summary>
        private void ApplyFloorsInBuildingFilter(int to)
        {
            FilterSettings.FloorsInBuildingTo = to;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();

            _floorsInBuildingTo = to;

            if (to != 0)
            {
                FloorsInBuildingValue = $"до {to}";
            }
            else
            {
                FloorsInBuildingValue = string.Empty;
            }
        }

        /// <summary>
        /// Seeds the area sheet with the cached bounds, and the sheet reports back through
        /// ApplyAreaFilter.
        /// </summary>
        private void ShowAreaBottomSheet()
        {
            Mvx.IoCProvider.Resolve<IBottomSheetService>()
                .ShowAreaFilterBottomSheet(ApplyAreaFilter, _areaMetersFrom, _areaMetersTo);
        }

        /// <summary>
        /// Zero on either side means that bound is open. For a reversed range, only the alert is
        /// shown, and the settings, label and cached bounds keep their previous values.
        /// </summary>
        private void ApplyAreaFilter(int from, int to)
        {
            // For example, (60, 40) and (50, 50) are rejected, while (0, 40) and (60, 0) pass as
            // half-open ranges.
            if (from >= to && from != 0 && to != 0)
            {
                Dialog.Alert("Максимальная площадь должна быть больше минимальной");
                return;
            }

            _areaMetersFrom = from;
            _areaMetersTo = to;
            // Reported only for accepted ranges, unlike the price filter, which reports before
            // validating.
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_field_FlatAreaM2");
            FilterSettings.AreaFrom = from;
            FilterSettings.AreaTo = to;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();

            // Labels are set after ClearStatuses, and exactly one of the four branches runs. The
            // setter adds the area unit, so (30, 60) shows "от 30 до 60" followed by the unit.
            if (from == 0 && to == 0)
            {
                AreaMetersValue = string.Empty;
            }

            if (from == 0 && to != 0)
            {
                AreaMetersValue = $"до {to}";
            }

            if (from != 0 && to == 0)
            {
                AreaMetersValue = $"от {from}";
            }

            if (from != 0 && to != 0)
            {
                AreaMetersValue = $"от {from} до {to}";
            }
        }

        private void ShowPriceBottomSheet()
        {
            Mvx.IoCProvider.Resolve<IBottomSheetService>()
                .ShowPriceFilterBottomSheet(ApplyPriceFilter, _priceFrom, _priceTo);
        }

        /// <summary>
        /// Analytics is reported before validation, so rejected ranges are counted too. The zero
        /// rule and the reversed-range check are the same as in ApplyAreaFilter.
        /// </summary>
        private void ApplyPriceFilter(int from, int to)
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_field_FlatCostRUB");

            if (from >= to && from != 0 && to != 0)
            {
                Dialog.Alert("Максимальная цена должна быть больше минимальной");
                return;
            }

            FilterSettings.PriceFrom = from;
            FilterSettings.PriceTo = to;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();

            SetPrice(from, to);
        }

        /// <summary>
        /// Caches the bounds for the price sheet and rebuilds the label, converting thousands to
        /// millions. For example, (2500, 12000) gives "от 2,5 млн. руб. до 12 млн. руб.", and
        /// 1234567 shows as "1 234,6". When both are zero, the label stays empty.
        /// </summary>
        private void SetPrice(int from, int to)
        {
            _priceFrom = from;
            _priceTo = to;
            PriceValue = string.Empty;

            if (from != 0)
            {
                // The float cast keeps the fraction, and the format drops the decimal when it is
                // zero, so 12000 shows as "12".
                float fromMlnValue = (float) from / 1000;
                PriceValue += "от " + fromMlnValue.ToString("###,###,##0.#", _nfi) + " млн. руб. ";
            }

            if (to != 0)
            {
                float toMlnValue = (float) to / 1000;
                PriceValue += "до " + toMlnValue.ToString("###,###,##0.#", _nfi) + " млн. руб.";
            }
        }

        /// <summary>
        /// Ignores messages for other building types.
        /// </summary>
        private void OnStatusListChanged(StatusListChangedMessage obj)
        {
            if (obj.BuildingType != SearchBuildingType)
            {
                return;
            }

            // The statuses are stored in memory and shown in the label but not saved here; they
            // reach storage with the next SaveFilterSettings call.
            FilterSettings.StatusesTypes = obj.StatusTypes;
            SetStatuses(obj.StatusTypes);
        }

        /// <summary>
        /// Reports a per-property-type analytics event, then opens the status picker with the
        /// stored statuses preselected. It returns at once while FilterSettings is not loaded.
        /// </summary>
        private async Task SelectStatuses()
        {
            if (FilterSettings.IsNull())
            {
                return;
            }

            if (FilterSettings.PropertyType.Equals(PropertyType.Flat))
            {
                // This is an exact type check, so a class derived from NewBuildingsFilterViewModel
                // reports the commercial event.
                if (GetType() == typeof(NewBuildingsFilterViewModel))
                {
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("living_page_main_btn_Statuses");
                }
                else
                {
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("commercial_page_main_ btn_Statuses");
                }
            }

            if (FilterSettings.PropertyType.Equals(PropertyType.Parking))
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("parking_page_main_ btn_Statuses");
            }

            if (FilterSettings.PropertyType.Equals(PropertyType.Storage))
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("storeroom_page_main_ btn_Statuses");
            }

            // A null or empty list is passed to FilterSettings.ClearStatuses before the stored
            // statuses are read below.
            if (FilterSettings.StatusesTypes.IsNullOrEmpty())
            {
                FilterSettings.ClearStatuses();
            }

            // Each stored status becomes a preselected item with empty text fields.
            var selectedStatuses = FilterSettings.StatusesTypes
                .Select(vm => new StatusItemViewModel(vm, true, "", "")).ToList();

            // Commercial screens pass no Pereustupka id. Other screens pass the stored one, or "1"
            // when none is stored.
            var pereustupkaId = SearchBuildingType != BuildingType.Commercial
                ? FilterSettings?.Pereustupka?.Item1 ?? "1"
                : null;

            var navParams = new StatusNavigationArgs
            {
                SelectedStatuses = selectedStatuses,
                PereustupkaId = pereustupkaId
            };

            var statusesReceived =
                await NavigationService.Navigate<StatusViewModel, StatusNavigationArgs,
                    List<StatusItemViewModel>>(navParams);

            // The picker result goes to the virtual OnStatusesSelected to be stored.
            OnStatusesSelected(statusesReceived);
        }

        /// <summary>
        /// Stores the picked statuses, saves with the last argument true instead of false as
        /// elsewhere, and refreshes the label. Derived screens may override this.
        /// </summary>
        protected virtual void OnStatusesSelected(List<StatusItemViewModel> selectedStatuses)
        {
            FilterSettings.StatusesTypes = selectedStatuses.Select(item => item.Entity).ToList();
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, true);
            SetStatuses(FilterSettings.StatusesTypes);
        }

        /// <summary>
        /// The label stays empty when the list is empty or equals FilterSettings.DefaultStatusList
        /// in the same order, and otherwise shows the count form. For example, a list matching the
        /// defaults shows nothing, while a custom two-status list shows the form for 2.
        /// </summary>
        protected void SetStatuses(List<StatusType> statuses)
        {
            if (statuses.IsNotNullNorEmpty() && !statuses.SequenceEqual(FilterSettings.DefaultStatusList))
            {
                StatusesValue = PropertyEndingsTitleHelper.GetStatusForm(statuses.Count());
            }
            else
            {
                StatusesValue = string.Empty;
            }
        }

        /// <summary>
        /// Called after nearly every filter change. A new location, price, area, picked developer,
        /// delivery terms or advantage therefore resets the floors limit, its label, the statuses
        /// label and the stored statuses. Code that sets floors must do so after this call, as
        /// ApplyFloorsInBuildingFilter does.
        /// </summary>
        protected void ClearStatuses()
        {
            _floorsInBuildingTo = 0;
            FloorsInBuildingValue = string.Empty;
            StatusesValue = string.Empty;
            if (FilterSettings.IsNotNull())
            {
                FilterSettings.ClearStatuses();
            }
        }
    }
}
