/*
 * Drives the details page for a single listed unit (a flat, parking place or storage room, in a
 * new or a commercial building) and exposes its data, image carousel, commission, finishings and
 * mortgage offers for binding. Prepare stores the navigation arguments and the saved mortgage
 * filter; Initialize then loads the unit through ISearchObjectsManager, and the bindable
 * properties read from the shared _complexInfoEntity. Commands send the user to other pages with
 * arguments built from that entity. Mortgage filter chips write a new filter through
 * FilterSettingsHelper, and it comes back through the messenger subscription made in ViewCreated,
 * which reloads only the mortgage offers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Common;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Item;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.Comparison;
using DorraVex.Core.ViewModels.Cabinet.Reservations;
using DorraVex.Core.ViewModels.Commission;
using DorraVex.Core.ViewModels.Common;
using DorraVex.Core.ViewModels.Maps;
using DorraVex.Core.ViewModels.MortgageCalculator;
using DorraVex.Core.ViewModels.MortgageSelection;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Cabinet;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.NavigationArgs.MortgageSelection;
using DorraVex.Core.ViewModels.NavigationArgs.Object;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;
using DorraVex.Core.ViewModels.NavigationArgs.Presentation;
using DorraVex.Core.ViewModels.Photos;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using DorraVex.Core.ViewModels.Messages;
using Xamarin.Essentials;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Resources;
using Microsoft.AppCenter.Crashes;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageSelection;
using static MvvmCross.Mvx;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexDetailsViewModel : BasePageModel<ComplexDetailsNavigationArgs>
    {
        #region Private fields

        /// <summary>
        /// Data source for every fetch and toggle on this page: details, favorites, comparison,
        /// commission, finishings, images and presentations.
        /// </summary>
        private readonly ISearchObjectsManager _searchObjectsManager;
        private readonly IBottomSheetService _bottomSheetService;
        private readonly IPreferencesProvider _preferencesProvider;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Holds everything shown on the page. The constructor sets it to an empty entity so that
        /// getters bound before loading read empty values instead of hitting null; LoadDataAsync
        /// replaces it with the fetched one.
        /// </summary>
        private ComplexInfoEntity _complexInfoEntity;
        /// <summary>
        /// Id of the unit, taken from ComplexId in Prepare. Every per-unit call (favorites,
        /// compare, commission, layout, presentation) uses this id.
        /// </summary>
        private int _flatId;
        private string _complexTitle;
        /// <summary>
        /// Room type from the navigation arguments; LoadDataAsync fills it from the entity only
        /// when the arguments left it empty.
        /// </summary>
        private string _roomType;
        /// <summary>
        /// Commission loaded by LoadCommission and passed as is to the commission page by
        /// CommissionClick; it stays null when the commission block is hidden early.
        /// </summary>
        private CommissionDto _commission;
        /// <summary>
        /// Current mortgage filter. Prepare reads it from preferences,
        /// OnMortgageSelectionFilterChanged replaces it, GetComplexInfo sends it with flat
        /// requests, and the chip callbacks copy it when they remove one criterion.
        /// </summary>
        private MortgageSelectionEntity _mortgageSelectionFilter;
        /// <summary>
        /// Messenger subscription for filter changes; ViewCreated creates it and ViewDestroy
        /// disposes it.
        /// </summary>
        private MvxSubscriptionToken _mortgageSelectionChangedToken;

        private IMvxCommand<FinishItemViewModel> _openFinishCommand;
        private IMvxCommand _openMortgageFilterCommand;
        private IMvxCommand<MortgageShortInfoItemViewModel> _openMortgageOfferCommand;
        private IMvxCommand _openAllMortgageOffersCommand;

        #region Binding fields

        private bool _finishAdditionalOrderAvailable;
        private bool _isFavorite;
        private bool _isCompared;
        private bool _canBook;
        private bool _noImage;
        private string _ceilingHeight;
        private string _comissionPercentTo;
        private string _comissionPercentFrom;
        private string _comissionInfo;
        private bool _showBothCommission;
        private string _dateKeys;
        private bool _hasAdvantages;
        private MvxObservableCollection<AdvantageFlatViewModel> _advantageItems;
        private bool hasFinishings;
        private MvxObservableCollection<FinishItemViewModel> _finishItems;
        private MvxObservableCollection<ImagePlanItemViewModel> _items;

        #endregion

        #endregion

        #region Initialization

        public ComplexDetailsViewModel(
            ISearchObjectsManager searchObjectsManager,
            IBottomSheetService bottomSheetService,
            IPreferencesProvider preferencesProvider,
            IMvxMessenger messenger)
        {
            _searchObjectsManager = searchObjectsManager;
            _bottomSheetService = bottomSheetService;
            _preferencesProvider = preferencesProvider;
            _messenger = messenger;

            // Empty placeholder so bindings evaluated before LoadDataAsync finishes do not
            // dereference null.
            _complexInfoEntity = new ComplexInfoEntity();

            ShowOnMapCommand = new SafeAsyncCommand(ShowOnMapAsync);
            ShowBuyConditionsCommand = new SafeAsyncCommand(ShowBuyConditionsAsync);
            BuildingDescriptionCommand = new SafeAsyncCommand(GoToDescription);
            ShowPresentationCommand = new SafeAsyncCommand(ShowPresentationAsync);
            // The two presentation commands share one handler and differ only in which URL from
            // the entity they pass; the lambdas read the entity when the command runs, so they see
            // the loaded data, not this placeholder.
            ShowBuildingPresentationCommand = new SafeAsyncCommand(() => ShowBuildingPresentationAsync(_complexInfoEntity.BuildingPresentationUrl));
            ShowCommercialPresentationCommand = new SafeAsyncCommand(() => ShowBuildingPresentationAsync(_complexInfoEntity.CommercialBuildingPresentationUrl));
            OpenMortgageCalculatorCommand = new SafeAsyncCommand(OpenMortgageCalculator);
            // The can-execute predicate reads FinishAdditionalOrderAvailable, which LoadDataAsync
            // sets for flats from the loaded entity.
            OpenFinishAdditionalOrderCommand = new SafeAsyncCommand(OpenFinishAdditionalOrder, () => FinishAdditionalOrderAvailable);
            BookCommand = new SafeAsyncCommand(BookAsync);
            AddToCartCommand = new SafeAsyncCommand(FavoriteExec);
            AddToCompareCommand = new SafeAsyncCommand(CompareExec);
            CardTermsCommand = new SafeAsyncCommand(OnCardTermsCommand);
            OpenBookingRulesCommand = new SafeAsyncCommand(OpenBookingRulesAsync);
            OpenDealsRulesCommand = new SafeAsyncCommand(OpenDealsRulesAsync);
            MainSearchCommand = new SafeAsyncCommand(ShowMainSearch);
            SelectItemCommand = new MvxAsyncCommand<ImagePlanItemViewModel>(ItemSelectedAsync);
            ShareCommand = new SafeAsyncCommand(ShareFlat);
            FullScreenCommand = new SafeAsyncCommand(OpenImageFullScreen);
            CommissionCommand = new SafeAsyncCommand(CommissionClick);
            CommissionInfoCommand = new SafeAsyncCommand(ShowCommissionInfo);
        }

        /// <summary>
        /// Reports an analytics event chosen by property type, then opens the card terms page for
        /// this unit with an "object, building" subtitle.
        /// </summary>
        private async Task OnCardTermsCommand()
        {
            switch (PropertyType)
            {
                case PropertyType.Flat:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_ConditionTerms");
                    break;
                case PropertyType.Parking:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_ConditionTerms");
                    break;
                case PropertyType.Storage:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descStoreRoom_btn_ConditionTerms");
                    break;
            }
            var args = new IdNavigationArgs { Id = _flatId, Subtitle = $"{_complexInfoEntity.ObjectTitle}, {_complexInfoEntity.BuildingTitle}", DontHideToolbar = true };
            await NavigateTo<CardTermsViewModel, IdNavigationArgs>(args);
        }

        /// <summary>
        /// Opens the building's booking conditions in a web view. Nothing happens when BuildingId
        /// is not an integer, because the conditions are looked up by numeric building id.
        /// </summary>
        private async Task OpenBookingRulesAsync()
        {
            if (int.TryParse(_complexInfoEntity.BuildingId, out int buildingId))
            {
                var url = await IoCProvider.Resolve<IDevelopersManager>().GetBookingConditions(buildingId);
                var args = new WebViewNavigationArgs("Условия бронирования", url, 0.7f, true)
                { Subtitle = $"{_complexInfoEntity.ObjectTitle}, {_complexInfoEntity.BuildingTitle}", DontHideToolbar = true };
                await NavigateTo<WebViewViewModel, WebViewNavigationArgs>(args);
            }
        }

        /// <summary>
        /// Same flow as OpenBookingRulesAsync, but fetches the URL of the deal conditions for the
        /// building.
        /// </summary>
        private async Task OpenDealsRulesAsync()
        {
            if (int.TryParse(_complexInfoEntity.BuildingId, out int buildingId))
            {
                var url = await IoCProvider.Resolve<IDevelopersManager>().GetConditionsTransactions(buildingId);
                var args = new WebViewNavigationArgs("Условия проведения сделок", url, 0.7f, true)
                { Subtitle = $"{_complexInfoEntity.ObjectTitle}, {_complexInfoEntity.BuildingTitle}", DontHideToolbar = true };
                await NavigateTo<WebViewViewModel, WebViewNavigationArgs>(args);
            }
        }

        /// <summary>
        /// Toggles the unit in the favorites. Offline it only shows an alert. IsFavorite flips only
        /// when the manager reports success, so a failed call leaves the icon as it was.
        /// </summary>
        private async Task FavoriteExec()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // Removal branch: reports an event keyed by property type, then asks the manager to
            // remove the unit.
            if (IsFavorite)
            {
                switch (PropertyType)
                {
                    case PropertyType.Flat:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_DelAgentCart");
                        break;
                    case PropertyType.Parking:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_DelAgentCart");
                        break;
                    case PropertyType.Storage:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descStoreRoom_icon_DelAgentCart");
                        break;
                }

                var result = await _searchObjectsManager.RemoveFavorite(_flatId);
                if (result)
                {
                    IsFavorite = !IsFavorite;
                }
            }
            else
            {
                // Adding branch. The rating trigger fires only when the add succeeded and
                // IsFavorite is now true.
                switch (PropertyType)
                {
                    case PropertyType.Flat:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_AddAgentCart");
                        break;
                    case PropertyType.Parking:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_icon_AddAgentCart");
                        break;
                    case PropertyType.Storage:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descStoreRoom_icon_AddAgentCart");
                        break;
                }

                var result = await _searchObjectsManager.AddFavorite(_flatId);
                if (result)
                {
                    IsFavorite = !IsFavorite;
                }

                if (IsFavorite)
                {
                    IoCProvider.Resolve<IRatingService>().RateTriggerFire("added_to_basket");
                }
            }
        }

        /// <summary>
        /// Toggles the unit in the comparison list. After a successful toggle the state is read
        /// back with CheckCompare instead of being flipped locally, so IsCompared matches the
        /// server.
        /// </summary>
        private async Task CompareExec()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            var result = await _searchObjectsManager.ToggleCompare(_flatId);

            if (result)
            {
                var checkedResult = await _searchObjectsManager.CheckCompare(_flatId);
                IsCompared = checkedResult;
            }

            // While the unit is compared, a confirm dialog offers to open the comparison page;
            // choosing the first button navigates there.
            if (IsCompared)
            {
                if (await Dialog.ConfirmAsync("Квартира успешно добавлена к сравнению", null,
                    "Перейти к сравнению", "ОК"))
                {
                    await NavigateTo<ComparisonViewModel>();
                }
            }
        }

        public ISafeAsyncCommand MainSearchCommand { get; }
        public ISafeAsyncCommand ShowOnMapCommand { get; }
        public ISafeAsyncCommand ShowBuyConditionsCommand { get; }
        public ISafeAsyncCommand ShowPresentationCommand { get; }
        public ISafeAsyncCommand ShowBuildingPresentationCommand { get; }
        public SafeAsyncCommand ShowCommercialPresentationCommand { get; }
        public ISafeAsyncCommand OpenMortgageCalculatorCommand { get; }
        public ISafeAsyncCommand OpenFinishAdditionalOrderCommand { get; set; }
        public ISafeAsyncCommand CardTermsCommand { get; }
        public ISafeAsyncCommand OpenDealsRulesCommand { get; }
        public ISafeAsyncCommand OpenBookingRulesCommand { get; }
        public ISafeAsyncCommand BookCommand { get; }
        public ISafeAsyncCommand AddToCartCommand { get; }
        public ISafeAsyncCommand AddToCompareCommand { get; }
        public ISafeAsyncCommand ShareCommand { get; }

        public ISafeAsyncCommand BuildingDescriptionCommand { get; }
        public ISafeAsyncCommand CommissionCommand { get; }
        public ISafeAsyncCommand CommissionInfoCommand { get; }

        public IMvxCommand<FinishItemViewModel> OpenFinishCommand
        {
            // Commands below are created on first access and then cached in their backing fields,
            // so bindings always get the same instance.
            get => _openFinishCommand ?? (_openFinishCommand = new MvxAsyncCommand<FinishItemViewModel>(OpenFinish));
        }

        public IMvxCommand OpenMortgageFilterCommand
        {
            get => _openMortgageFilterCommand ?? (_openMortgageFilterCommand = new MvxAsyncCommand(OpenMortgageSelectionFilter));
        }

        public IMvxCommand<MortgageShortInfoItemViewModel> OpenMortgageOfferCommand
        {
            get => _openMortgageOfferCommand ?? (_openMortgageOfferCommand = new MvxAsyncCommand<MortgageShortInfoItemViewModel>(OpenMortgageOffer));
        }

        public IMvxCommand OpenAllMortgageOffersCommand
        {
            get => _openAllMortgageOffersCommand ?? (_openAllMortgageOffersCommand = new MvxAsyncCommand(OpenAllMortgageOffers));
        }

        /// <summary>
        /// Page title by property type: flats in new buildings use the apartment prefix, other
        /// flats the premises prefix, parking its own prefix, and any other type the storage
        /// prefix, each followed by the unit number.
        /// </summary>
        public override string Title
        {
            get
            {
                switch (PropertyType)
                {
                    case PropertyType.Flat:
                        return PropertyBuildingType == BuildingType.New
                            ? $"Кв. {_complexInfoEntity.Number}"
                            : $"Помещение №{_complexInfoEntity.Number}";
                    case PropertyType.Parking:
                        return $"Машиноместо №{_complexInfoEntity.Number}";
                    default:
                        return $"Кладовая №{_complexInfoEntity.Number}";
                }
            }
        }
        public ISafeAsyncCommand FullScreenCommand { get; }

        public string ObjectBuildingTitle => $"{_complexInfoEntity.ObjectTitle} / {_complexInfoEntity.BuildingTitle}";

        /// <summary>
        /// Second title line. New-building flats show the room type text from GetRoomTypeString,
        /// other flats show the floor, and parking and storage show fixed labels, all followed by
        /// the total area. Example: a new-building flat with room type "2..." and AreaAll "54"
        /// gives "&lt;2-room text&gt; / 54 &lt;area unit&gt;".
        /// </summary>
        public string FlatTypeArea => PropertyType switch
        {
            PropertyType.Flat => PropertyBuildingType == BuildingType.New
            ? $"{GetRoomTypeString(_roomType)} / {AreaAll} {AppStrings.AreaString}"
            : $"Этаж {Floor} / {AreaAll} {AppStrings.AreaString}",
            PropertyType.Parking => $"Паркинг / {AreaAll} {AppStrings.AreaString}",
            _ => $"Кладовая / {AreaAll} {AppStrings.AreaString}"
        };

        /// <summary>
        /// Only new-building flats get the apartment prefix; every other case shows "№" plus the
        /// number.
        /// </summary>
        public string FlatNumber => PropertyType switch
        {
            PropertyType.Flat when PropertyBuildingType == BuildingType.New => $"Кв. {_complexInfoEntity.Number}",
            _ => $"№{_complexInfoEntity.Number}",
        };

        public string CompletionType => _complexInfoEntity.CompletionType;

        public string FloorAndTotalFloors => $"{Floor}/{TotalFloors}";

        public string BuildingTitle => _complexInfoEntity.BuildingTitle;

        public string Entrance => _complexInfoEntity.Entrance;

        /// <summary>
        /// Entrance row visibility: true when the entity's Entrance text is neither null nor empty.
        /// </summary>
        public bool HasEnrance => Entrance.IsNotNullNorEmpty();

        public string Floor => _complexInfoEntity.Floor;

        public string TotalFloors => _complexInfoEntity.TotalFloors;

        public string ApartmentStatus => _complexInfoEntity.Status;

        public string ApartmentStatusColorRgb => _complexInfoEntity.StatusColorRgb;

        /// <summary>
        /// When StatusId equals 6 the status text is shown instead of a formatted price; any other
        /// status formats TotalCost with the cost format.
        /// </summary>
        public string TotalCost => _complexInfoEntity.StatusId != 6
            ? string.Format(AppStrings.TotalCostFormat, _complexInfoEntity.TotalCost.ToCostString())
            : _complexInfoEntity.Status;

        /// <summary>
        /// Same rule as TotalCost, applied to the base cost.
        /// </summary>
        public string TotalCostBase => _complexInfoEntity.StatusId != 6
            ? string.Format(AppStrings.TotalCostFormat, _complexInfoEntity.TotalCostBase.ToCostString())
            : _complexInfoEntity.Status;

        public string Commision => string.Format(AppStrings.CommisionCostFormat, _complexInfoEntity.Commision.ToCostString());

        public string Area => _complexInfoEntity.Area;

        /// <summary>
        /// Shows an en dash when the subway is null or empty, so the row never appears blank.
        /// </summary>
        public string Subway => _complexInfoEntity.Subway.IsNotNullNorEmpty() ? _complexInfoEntity.Subway : "–";

        public string Address => _complexInfoEntity.Address;

        /// <summary>
        /// The area getters fall back to "0" only for null; an empty string passes through
        /// unchanged.
        /// </summary>
        public string AreaAll => _complexInfoEntity.AreaAll ?? "0";

        public string AreaLiving => _complexInfoEntity.AreaLiving ?? "0";

        public string AreaKitchen => _complexInfoEntity.AreaKitchen ?? "0";

        public string AreaHall => _complexInfoEntity.AreaHall ?? "0";

        /// <summary>
        /// Ceiling height row is hidden for parking even when a value exists; the CeilingHeight
        /// setter raises this property.
        /// </summary>
        public bool HasCeilingHeight => CeilingHeight.IsNotNullNorEmpty() && PropertyType != PropertyType.Parking;

        public string Balcony => _complexInfoEntity.Balcony;

        public string Finished => _complexInfoEntity.Finished;

        public string Osi => _complexInfoEntity.Osi;

        public string ApartmentNumber => _complexInfoEntity.Number;

        public string ParkingType => _complexInfoEntity.ParkingType;

        public string CarLift => _complexInfoEntity.CarLift;

        /// <summary>
        /// Only flats in new buildings can be compared; the same pair of conditions gates the
        /// mortgage offers block.
        /// </summary>
        public bool IsComparable => PropertyType == PropertyType.Flat && PropertyBuildingType == BuildingType.New;

        public bool FinishAdditionalOrderAvailable
        {
            get => _finishAdditionalOrderAvailable;
            set => SetProperty(ref _finishAdditionalOrderAvailable, value);
        }

        /// <summary>
        /// Starts visible; LoadCommission only ever sets it to false.
        /// </summary>
        private bool _isCommisionVisible = true;
        public bool IsCommisionVisible
        {
            get => _isCommisionVisible;
            set => SetProperty(ref _isCommisionVisible, value);
        }

        public bool IsFavorite
        {
            get => _isFavorite;
            set => SetProperty(ref _isFavorite, value);
        }

        public bool IsCompared
        {
            get => _isCompared;
            set => SetProperty(ref _isCompared, value);
        }

        public bool CanBook
        {
            get => _canBook;
            set => SetProperty(ref _canBook, value);
        }

        public bool NoImage
        {
            get => _noImage;
            set
            {
                // NoImageTitle and ShowImageCounter depend on this flag, so both are raised after
                // it changes.
                SetProperty(ref _noImage, value);
                RaisePropertyChanged(nameof(NoImageTitle));
                RaisePropertyChanged(nameof(ShowImageCounter));
            }
        }

        /// <summary>
        /// Overridden so that ShowImageCounter, which also depends on Loading, refreshes whenever
        /// loading starts or stops.
        /// </summary>
        public override bool Loading
        {
            get => base.Loading;
            set
            {
                base.Loading = value;
                RaisePropertyChanged(nameof(ShowImageCounter));
            }
        }

        /// <summary>
        /// The image counter is shown only when images exist and nothing is loading.
        /// </summary>
        public bool ShowImageCounter => !NoImage && !Loading;

        public string CeilingHeight
        {
            get => _ceilingHeight;
            set
            {
                // HasCeilingHeight is computed from this value, so it is raised on every set.
                SetProperty(ref _ceilingHeight, value);
                RaisePropertyChanged(nameof(HasCeilingHeight));
            }
        }


        /// <summary>
        /// Placeholder text for a missing image: new-building flats get the parking-scheme wording,
        /// all other cases the premises-scheme wording.
        /// </summary>
        public string NoImageTitle => PropertyType switch
        {
            PropertyType.Flat when PropertyBuildingType == BuildingType.New => "Схема паркинга\nв настоящее время отсутствует",
            _ => "Схема помещения\nв настоящее время отсутствует"
        };


        /// <summary>
        /// Booking stays disabled for StatusId 6 or 1 and whenever CanBook is false, whatever the
        /// other flags are.
        /// </summary>
        public bool BookEnabled => _complexInfoEntity.StatusId != 6 && _complexInfoEntity.StatusId != 1 && CanBook;

        /// <summary>
        /// The presentation button needs a status other than 1, a type other than storage and a new
        /// building.
        /// </summary>
        public bool PresentationEnabled => _complexInfoEntity.StatusId != 1 &&
            PropertyType != PropertyType.Storage &&
            PropertyBuildingType == BuildingType.New;

        /// <summary>
        /// The building presentation shows only for new-building flats whose entity carries a
        /// non-empty building presentation URL.
        /// </summary>
        public bool BuildingPresentationEnabled => _complexInfoEntity.BuildingPresentationUrl.IsNotNullNorEmpty() && PropertyType == PropertyType.Flat && PropertyBuildingType == BuildingType.New;

        /// <summary>
        /// The commercial presentation shows for any non-new building that has a commercial
        /// presentation URL, whatever the property type.
        /// </summary>
        public bool CommercialPresentationEnabled => PropertyBuildingType != BuildingType.New && _complexInfoEntity.CommercialBuildingPresentationUrl.IsNotNullNorEmpty();

        public string CommissionPercentTo
        {
            get => _comissionPercentTo;
            set
            {
                SetProperty(ref _comissionPercentTo, value);
            }
        }

        public string CommissionPercentFrom
        {
            get => _comissionPercentFrom;
            set
            {
                SetProperty(ref _comissionPercentFrom, value);
            }
        }

        public string CommissionInfo
        {
            get => _comissionInfo;
            set
            {
                SetProperty(ref _comissionInfo, value);
                // The info icon's visibility depends on this text, so it is raised together with
                // it.
                RaisePropertyChanged(nameof(CommissionInfoVisible));
            }
        }

        public bool CommissionInfoVisible => CommissionInfo.IsNotNullNorEmpty();

        public bool ShowBothCommission
        {
            get => _showBothCommission;
            set => SetProperty(ref _showBothCommission, value);
        }

        /// <summary>
        /// Marks key-date text longer than 16 characters as needing an expander; a 20-character
        /// text gives true, a null or empty one gives false.
        /// </summary>
        public bool DateKeysExpandNeeded => !string.IsNullOrEmpty(DateKeys) ? DateKeys.Length > 16 : false;

        public string DateKeys
        {
            get => _dateKeys;
            set => SetProperty(ref _dateKeys, value);
        }

        public MvxObservableCollection<AdvantageFlatViewModel> AdvantageItems
        {
            get => _advantageItems;
            set => SetProperty(ref _advantageItems, value);
        }

        public bool HasAdvantages
        {
            get => _hasAdvantages;
            set => SetProperty(ref _hasAdvantages, value);
        }

        public bool HasFinishings
        {
            get => hasFinishings;
            set => SetProperty(ref hasFinishings, value);
        }

        public MvxObservableCollection<FinishItemViewModel> FinishItems
        {
            get => _finishItems;
            set => SetProperty(ref _finishItems, value);
        }

        public bool CanShowMortgageOffers => PropertyBuildingType == BuildingType.New && PropertyType == PropertyType.Flat;

        /// <summary>
        /// Number of active mortgage criteria shown on the filter button: each chip counts once,
        /// and a non-empty bank selection adds one more because banks get no chip. Example: initial
        /// payment and rate chips plus chosen banks gives 3.
        /// </summary>
        public int MortgageFiltersCount => _mortgageSelectionFilter?.Banks.IsNotNullNorEmpty() == true
            ? MortgageFilterItems.Count + 1
            : MortgageFilterItems.Count;
        /// <summary>
        /// Created once and refilled in place by SetMortgageFilterItems, so bound lists keep the
        /// same collection.
        /// </summary>
        public MvxObservableCollection<MortgageFilterItemViewModel> MortgageFilterItems { get; } = new MvxObservableCollection<MortgageFilterItemViewModel>();
        public MvxObservableCollection<MortgageShortInfoItemViewModel> MortgageOfferItems { get; } = new MvxObservableCollection<MortgageShortInfoItemViewModel>();

        /// <summary>
        /// Runs after Prepare, so _flatId, PropertyType and the building type are already set when
        /// the load command starts.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadDataCommand.ExecuteAsync();
        }

        /// <summary>
        /// Building type from the navigation arguments. Together with PropertyType it selects
        /// endpoints, titles and which blocks are visible.
        /// </summary>
        public BuildingType PropertyBuildingType { get; private set; }
        public MvxObservableCollection<ImagePlanItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }
        private int _imageSelectedIndex;

        /// <summary>
        /// Keeps the "current / total" counter in step with the carousel. Example: value 0 with 3
        /// items gives "1 / 3"; with no items it gives "0 / 0". CurrentIndexIndicator has a plain
        /// setter, so it is raised here by hand.
        /// </summary>
        public int ImageSelectedIndex
        {
            get => _imageSelectedIndex; set
            {
                SetProperty(ref _imageSelectedIndex, value);

                if ((Items?.Count ?? 0) == 0)
                {
                    CurrentIndexIndicator = $"0 / 0";
                }
                else
                {
                    CurrentIndexIndicator = $"{value + 1} / {Items.Count}";
                }

                RaisePropertyChanged(nameof(CurrentIndexIndicator));
            }
        }
        public string CurrentIndexIndicator { get; set; }

        /// <summary>
        /// Тип помещения (Квартира, машиноместо, кладовое помещение)
        /// </summary>
        public PropertyType PropertyType { get; private set; }

        public IMvxAsyncCommand<ImagePlanItemViewModel> SelectItemCommand { get; }

        /// <summary>
        /// Loads the whole page. Offline it shows an alert and stops, with the finally block still
        /// raising all properties and clearing Loading. Otherwise it fetches details, builds the
        /// carousel, checks favorite and compare state, applies booking rules, loads finishings,
        /// the ceiling height text, mortgage offers and commission, in that order.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            Loading = true;

            try
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                // Adding the unit to the recents and fetching its details run concurrently;
                // WhenAll waits for both and throws if either fails, which goes to the catch
                // below.
                var addFlatToRecentsTask = _searchObjectsManager.AddFlatToRecentsAsync(_flatId);
                var getInfoTask = GetComplexInfo();

                await Task.WhenAll(addFlatToRecentsTask, getInfoTask);

                // The result is taken only after WhenAll has completed, so reading Result here
                // does not block.
                _complexInfoEntity = getInfoTask.Result;

                HasAdvantages = _complexInfoEntity.AdvantagesFlat.IsNotNullNorEmpty();
                if (HasAdvantages)
                {
                    AdvantageItems = new MvxObservableCollection<AdvantageFlatViewModel>(_complexInfoEntity.AdvantagesFlat);
                }

                DateKeys = _complexInfoEntity.DateKeysDisplay;

                // Carousel sources in priority order: the Images list; otherwise the plan plus the
                // floor image and, if present, the window view; otherwise the plan alone plus the
                // window view. When none of these exists, only parking and commercial units show
                // the no-image placeholder.
                NoImage = false;
                if (_complexInfoEntity.Images.IsNotNullNorEmpty())
                {
                    // The collections are rebuilt on the main thread because the view is bound to
                    // them.
                    InvokeOnMainThread(() =>
                    {
                        Items = new MvxObservableCollection<ImagePlanItemViewModel>();
                        foreach (string img in _complexInfoEntity.Images)
                        {
                            Items.Add(new ImagePlanItemViewModel(img, ItemSelectedAsync));
                        }
                    });
                }
                else if (_complexInfoEntity.Image.IsNotNullNorEmpty() && _complexInfoEntity.FloorImage.IsNotNullNorEmpty())
                {
                    InvokeOnMainThread(() =>
                    {
                        Items = new MvxObservableCollection<ImagePlanItemViewModel>();

                        Items.Add(new ImagePlanItemViewModel(_complexInfoEntity.Image, ItemSelectedAsync));
                        Items.Add(new ImagePlanItemViewModel(_complexInfoEntity.FloorImage, ItemSelectedAsync));

                        if (_complexInfoEntity.ViewWindow.IsNotNullNorEmpty())
                        {
                            Items.Add(new ImagePlanItemViewModel(_complexInfoEntity.ViewWindow, ItemSelectedAsync));
                        }
                    });
                }
                else if (_complexInfoEntity.Image.IsNotNullNorEmpty())
                {
                    InvokeOnMainThread(() =>
                    {
                        Items = new MvxObservableCollection<ImagePlanItemViewModel>();
                        Items.Add(new ImagePlanItemViewModel(_complexInfoEntity.Image, ItemSelectedAsync));

                        if (_complexInfoEntity.ViewWindow.IsNotNullNorEmpty())
                        {
                            Items.Add(new ImagePlanItemViewModel(_complexInfoEntity.ViewWindow, ItemSelectedAsync));
                        }
                    });
                }
                else if (PropertyType == PropertyType.Parking || PropertyBuildingType == BuildingType.Commercial)
                {
                    NoImage = true;
                }

                // For flats the map image of the object and building is added as the last carousel
                // item. Items may still be null when no other image existed, so it is created here
                // if needed.
                if (PropertyType == PropertyType.Flat && _complexInfoEntity.IsNotNull())
                {
                    var mapImage = await _searchObjectsManager.GetObjectMapImageAsync(getInfoTask.Result.ObjectId, getInfoTask.Result.BuildingId);
                    if (mapImage.IsNotNullNorEmpty())
                    {
                        InvokeOnMainThread(() =>
                        {
                            if (Items == null)
                            {
                                Items = new MvxObservableCollection<ImagePlanItemViewModel>();
                            }
                            Items.Add(new ImagePlanItemViewModel(mapImage, ItemSelectedAsync));
                        });
                    }

                    FinishAdditionalOrderAvailable = _complexInfoEntity.HasFinishAdditionalOrder;
                }

                // Sets the first slide and refreshes the counter from the Items count at this
                // moment.
                ImageSelectedIndex = 0;

                // Favorite and compare state are queried only for new buildings; compare is
                // checked only for flats and is false otherwise.
                if (PropertyBuildingType == BuildingType.New)
                {
                    var fav = await _searchObjectsManager.CheckFavorite(_flatId);
                    IsFavorite = fav;

                    var compared = PropertyType == PropertyType.Flat ? await _searchObjectsManager.CheckCompare(_flatId) : false;
                    IsCompared = compared;
                }

                // For user types 2 and 3 booking is turned off when the unit has no online
                // booking. This code only ever clears CanBook; it never sets it back to true.
                if (AppSettings.UserType == 2 || AppSettings.UserType == 3)
                {
                    if (!_complexInfoEntity.IsAvailableOnlineBooking)
                    {
                        CanBook = false;
                    }
                }

                if (_roomType.IsNullOrEmpty())
                {
                    _roomType = _complexInfoEntity.RoomType;
                }

                // Finishings are loaded only for new-building flats. A BuildingId that is not an
                // integer returns right away, which skips the ceiling height, mortgage offers and
                // commission steps below; the finally block still runs.
                if (PropertyBuildingType == BuildingType.New && PropertyType == PropertyType.Flat)
                {
                    if (!int.TryParse(_complexInfoEntity.BuildingId, out int id))
                    {
                        return;
                    }

                    var finishingObjectList = await _searchObjectsManager.GetBuildingFinishingsAsync(id);
                    if (finishingObjectList.IsNotNullNorEmpty())
                    {
                        HasFinishings = true;
                        // Each finishing is shown with the first entry of its Photo array.
                        var finishings = finishingObjectList.Select((item) => { return new FinishItemViewModel(item.Title, item.Photo[0]); });

                        InvokeOnMainThread(() =>
                        {
                            // Keeps one item per PhotoTitle, the first one seen. Example: titles
                            // A, A, B become A, B.
                            FinishItems = new MvxObservableCollection<FinishItemViewModel>(
                                finishings.GroupBy(item => item.PhotoTitle)
                                          .Select(grp => grp.First()));
                        });
                    }
                    else
                    {
                        HasFinishings = false;
                    }
                }

                // A range is shown only when both bounds exist and differ. Example: 2.7 and 3.0
                // gives the "from 2.7 to 3.0" text; equal bounds or a missing bound fall back to
                // the single CeilingHeight value.
                if (_complexInfoEntity.CeilingHeightFrom.IsNotNull() && _complexInfoEntity.CeilingHeightTo.IsNotNull() &&
                    _complexInfoEntity.CeilingHeightFrom != _complexInfoEntity.CeilingHeightTo)
                {
                    CeilingHeight = $"от {_complexInfoEntity.CeilingHeightFrom} до {_complexInfoEntity.CeilingHeightTo}";
                }
                else
                {
                    CeilingHeight = _complexInfoEntity.CeilingHeight;
                }

                if (CanShowMortgageOffers)
                {
                    // Offers come with the details response, because GetComplexInfo sent the
                    // current mortgage filter for flats.
                    SetMortgageOffers(_complexInfoEntity.TopMortgageOffers);
                }

                await LoadCommission();
            }
            catch (Exception e)
            {
                // Every failure is reported to App Center. Only a BadResponceException also shows
                // its message and closes the page; other errors leave the page open with whatever
                // had loaded.
                Crashes.TrackError(e);

                if (e is BadResponceException)
                {
                    await Dialog.AlertWithDelayAsync(e.Message);
                    await NavigationService.Close(this);
                }
            }
            finally
            {
                // Most getters read _complexInfoEntity directly and raise no change of their own,
                // so every property is raised once the entity has been replaced.
                await this.RaiseAllPropertiesChanged();
                Loading = false;
            }
        }

        /// <summary>
        /// Picks the details endpoint. Commercial buildings are checked first and use the
        /// commercial endpoint for any property type; otherwise flats go to the flat endpoint
        /// together with the mortgage filter, parking to the car-place endpoint and every other
        /// type to the storage endpoint.
        /// </summary>
        private Task<ComplexInfoEntity> GetComplexInfo()
        {
            if (PropertyBuildingType == BuildingType.Commercial)
            {
                return _searchObjectsManager.GetCommercialInfoAsync(_flatId);
            }

            switch (PropertyType)
            {
                case PropertyType.Flat:
                    return _searchObjectsManager.GetComplexInfoAsync(_flatId, _mortgageSelectionFilter);
                case PropertyType.Parking:
                    return _searchObjectsManager.GetCarPlaceInfoAsync(_flatId);
                default:
                    return _searchObjectsManager.GetStorageInfoAsync(_flatId);
            }
        }

        /// <summary>
        /// Decides whether the commission block is shown and loads its data. It stays hidden for
        /// storage, for status type Tochka, when the entity reports no commission, when the fetch
        /// returns null, or when the resulting PercentFrom is empty.
        /// </summary>
        private async Task LoadCommission()
        {
            StatusType statType = _complexInfoEntity.StatusId.ToStatusType();

            if (PropertyType == PropertyType.Storage || statType == StatusType.Tochka || !_complexInfoEntity.HasCommission)
            {
                IsCommisionVisible = false;
                return;
            }

            // Commercial commission is fetched by object id; every other unit by its own id.
            if (PropertyBuildingType == BuildingType.Commercial)
            {
                _commission = await _searchObjectsManager.GetCommissionByObject(_complexInfoEntity.ObjectId, true);
            }
            else
            {
                _commission = await _searchObjectsManager.GetCommissionByFlat(_flatId);
            }

            if (_commission == null)
            {
                IsCommisionVisible = false;
                return;
            }

            // Flat
            if (PropertyType == PropertyType.Flat &&
            (statType == StatusType.UstupkaInvestora || statType == StatusType.Bron))
            {
                // For flats with status type UstupkaInvestora or Bron the percentages are replaced
                // with the values returned for that StatusId; a null reply keeps the original
                // ones.
                var kvComm = await _searchObjectsManager.GetCommissionKV(_complexInfoEntity.StatusId);
                if (kvComm != null)
                {
                    _commission.PercentFrom = kvComm.PercentFrom;
                    _commission.PercentTo = kvComm.PercentTo;
                }
            }

            if (string.IsNullOrEmpty(_commission.PercentFrom))
            {
                IsCommisionVisible = false;
            }
        }

        /// <summary>
        /// Copies the navigation arguments into state before Initialize runs. SaveBundle keeps the
        /// arguments for the base page.
        /// </summary>
        public override void Prepare(ComplexDetailsNavigationArgs parameter)
        {
            SaveBundle = parameter;

            _flatId = parameter.ComplexId;
            _complexTitle = parameter.ComplexTitle;
            _roomType = parameter.RoomType;
            PropertyType = parameter.PropertyType;
            CanBook = parameter.CanBook;
            PropertyBuildingType = parameter.BuildingType;

            if (PropertyType == PropertyType.Storage)
            {
                IoCProvider.Resolve<IAnalyticsService>().Report("page_storeroomgraphy");
            }

            // The mortgage filter is read from the preferences stored for this building type, and
            // its chips are built before any data has loaded.
            if (CanShowMortgageOffers)
            {
                _mortgageSelectionFilter = _preferencesProvider.GetFilterSettings(PropertyBuildingType).MortgageSelection;
                SetMortgageFilterItems(_mortgageSelectionFilter);
            }
        }

        /// <summary>
        /// Subscribes to filter changes only when the mortgage block can be shown, so other units
        /// never react to these messages.
        /// </summary>
        public override void ViewCreated()
        {
            if (CanShowMortgageOffers)
            {
                _mortgageSelectionChangedToken = _messenger.Subscribe<FiltersChangedMessage>(OnMortgageSelectionFilterChanged);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The subscription is disposed, ending delivery, only when the view is finishing; a
            // destroy without finishing keeps it alive.
            if (viewFinishing)
            {
                _mortgageSelectionChangedToken?.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Shares an image of the unit as a file. Offline it only alerts, and a second tap while
        /// Loading is true is ignored. Exceptions are shown as an alert, and Loading is cleared at
        /// the end on both paths.
        /// </summary>
        private async Task ShareFlat()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            if (Loading)
            {
                return;
            }

            Loading = true;

            switch (PropertyType)
            {
                case PropertyType.Flat:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_icon_SharePlanning");
                    break;
                case PropertyType.Parking:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_icon_Sharing");
                    break;
            }

            // Target cache file for images downloaded for other buildings; new buildings replace
            // this path with the layout file path from the manager.
            var localPath = Path.Combine(FileSystem.CacheDirectory, "share.png");

            // Callback given to GetDocumentFile: writes the downloaded stream into the cache file,
            // creating or overwriting it.
            void streamWriter(Stream streamFromWriter)
            {
                using (FileStream fileStream = new FileStream(localPath, FileMode.Create, FileAccess.Write))
                {
                    streamFromWriter.CopyTo(fileStream);
                }
            };

            try
            {
                var hasImage = false;
                // New buildings share the flat layout file; other buildings share the carousel
                // image at ImageSelectedIndex.
                if (PropertyBuildingType == BuildingType.New)
                {
                    var flatLayoutPath = await _searchObjectsManager.GetFlatLayoutJPG(_flatId);

                    localPath = flatLayoutPath;
                    hasImage = localPath.IsNotNullNorEmpty();
                }
                else if (Items.IsNotNullNorEmpty() && Items.Count() >= ImageSelectedIndex - 1)
                {
                    hasImage = await IoCProvider.Resolve<ISearchObjectsService>().GetDocumentFile(Items[ImageSelectedIndex].ImageUrl, streamWriter);
                }

                // Nothing is shared when no image was obtained, for example when the layout path
                // comes back empty.
                if (hasImage)
                {
                    var file = new ShareFile(localPath);
                    await Share.RequestAsync(new ShareFileRequest
                    {
                        File = file,
                        Title = "Поделиться"
                    });
                }

            }
            catch (Exception e)
            {
                Dialog.Alert(e.Message, null, "ОК");
            }

            Loading = false;
        }

        /// <summary>
        /// Opens the commission page, ignoring taps while loading. Convert.ToInt32 returns 0 for a
        /// null id string and throws for text that is not a number.
        /// </summary>
        private async Task CommissionClick()
        {
            if (Loading)
            {
                return;
            }
            IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_CommissionFee_2nd_touch");

            var args = new CommissionNavigationArgs()
            {
                FlatId = _flatId,
                Commission = _commission,
                Developer = _complexInfoEntity.Developer,
                Id = _complexInfoEntity.ObjectId,
                Title = _complexInfoEntity.ObjectTitle,
                ObjectNavigation = new ObjectNavigationArgs
                {
                    Id = System.Convert.ToInt32(_complexInfoEntity.ObjectId),
                    Title = _complexInfoEntity.ObjectTitle,
                    Subtitle = _complexInfoEntity.BuildingTitle,
                    BuildingId = System.Convert.ToInt32(_complexInfoEntity.BuildingId),
                    BuildingType = PropertyBuildingType,
                    PropertyType = PropertyType,
                },
                IsCommercial = PropertyBuildingType == BuildingType.Commercial,
                StatusId = _complexInfoEntity.StatusId
            };

            await NavigateTo<CommissionPersonalViewModel, CommissionNavigationArgs>(args);
        }

        /// <summary>
        /// Shows the commission note text in an info bottom sheet; the method completes
        /// synchronously.
        /// </summary>
        private Task ShowCommissionInfo()
        {
            IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_CommissionFee_icon_Inf");
            _bottomSheetService.ShowInfoBottomSheet(AppStrings.Note, CommissionInfo);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the carousel images full screen, starting at the current slide, and does nothing
        /// when there are no images. Parking units with a numeric BuildingId get parking-style
        /// arguments with the page Title and Subtitle and one "building, newline, floor" caption
        /// per image; every other case uses the object title, a "building, number" subtitle and
        /// PropertyType.Flat.
        /// </summary>
        private async Task OpenImageFullScreen()
        {
            if (Items.IsNullOrEmpty())
            {
                return;
            }

            switch (PropertyType)
            {
                case PropertyType.Flat:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_icon_ZoomPlanning");
                    break;
                case PropertyType.Parking:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_icon_Enlarge");
                    break;
            }

            var pictures = Items.Select(photoItem => photoItem.ImageUrl).ToArray();

            PhotoDetailsNavigationArgs navigationArgs;
            if (PropertyType == PropertyType.Parking && int.TryParse(_complexInfoEntity.BuildingId, out var buildingId))
            {
                // Produces the same caption for every item, so the caption count matches the
                // picture count.
                var cameraType = Items.Select(photoItem => $"{_complexInfoEntity.BuildingTitle}\n{_complexInfoEntity.Floor}");
                navigationArgs = new PhotoDetailsNavigationArgs(
                    ImageSelectedIndex,
                    false,
                    false,
                    cameraType,
                    Title,
                    Subtitle,
                    PropertyType.Parking,
                    pictures);
            }
            else
            {
                navigationArgs = new PhotoDetailsNavigationArgs(
                    ImageSelectedIndex,
                    false,
                    PropertyType == PropertyType.Flat,
                    null,
                    _complexInfoEntity.ObjectTitle,
                    $"{_complexInfoEntity.BuildingTitle}, {FlatNumber}",
                    PropertyType.Flat,
                    pictures);
            }

            await NavigateTo<PhotoDetailsViewModel, PhotoDetailsNavigationArgs>(navigationArgs);
        }

        /// <summary>
        /// Same navigation as OpenImageFullScreen, but starts at the tapped item; IndexOf gives -1
        /// if the item is not in Items.
        /// </summary>
        private async Task ItemSelectedAsync(ImagePlanItemViewModel item)
        {
            IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_pic_ZoomPlanning");
            var arg = Items.IndexOf(item);

            var pictures = Items.Select(photoItem => photoItem.ImageUrl).ToArray();

            PhotoDetailsNavigationArgs navigationArgs;
            if (PropertyType == PropertyType.Parking && int.TryParse(_complexInfoEntity.BuildingId, out var buildingId))
            {
                var cameraType = Items.Select(photoItem => $"{_complexInfoEntity.BuildingTitle}\n{_complexInfoEntity.Floor}");
                navigationArgs = new PhotoDetailsNavigationArgs(
                    arg,
                    false,
                    false,
                    cameraType,
                    Title,
                    Subtitle,
                    PropertyType.Parking,
                    pictures);
            }
            else
            {
                navigationArgs = new PhotoDetailsNavigationArgs(
                    arg,
                    false,
                    PropertyType == PropertyType.Flat,
                    null,
                    _complexInfoEntity.ObjectTitle,
                    $"{_complexInfoEntity.BuildingTitle}, {FlatNumber}",
                    PropertyType.Flat,
                    pictures);
            }

            await NavigateTo<PhotoDetailsViewModel, PhotoDetailsNavigationArgs>(navigationArgs);
        }

        /// <summary>
        /// Booking depends on the unit. New-building flats open the reservation page with the
        /// online-booking flag; other new-building units report an event and open the phone dialer
        /// with a fixed number; non-new buildings show the reservation bottom sheet titled with the
        /// object, building and page title.
        /// </summary>
        private async Task BookAsync()
        {
            if (PropertyBuildingType == BuildingType.New)
            {
                if (PropertyType == PropertyType.Flat)
                {
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_Booking");
                    var makeReservationNavigation = new ReservationFlatNavArgs(_flatId, _complexInfoEntity.IsAvailableOnlineBooking);
                    await NavigateTo<SendReservationViewModel, ReservationFlatNavArgs>(makeReservationNavigation);
                }
                else
                {
                    switch (PropertyType)
                    {
                        case PropertyType.Parking:
                            IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_btn_Booking");
                            break;
                        case PropertyType.Storage:
                            IoCProvider.Resolve<IAnalyticsService>().Report("page_descStoreRoom_btn_Booking");
                            break;
                    }
                    // The dialer is opened through the platform action on a thread-pool task.
                    await Task.Run(() => IoCProvider.Resolve<IPlatformAction>().OpenDial("+7-000-000-00-00"));
                }
            }
            else
            {
                _bottomSheetService.ShowSendReservationBottomSheet(ObjectBuildingTitle, Title);
            }
        }

        /// <summary>
        /// New buildings open the presentation page for this one unit, labelled with the apartment
        /// or car-place prefix and the unit number. Other buildings show a bottom sheet whose three
        /// actions are SharePresentation, ShowPresentation and SendEmailPresentation.
        /// </summary>
        private async Task ShowPresentationAsync()
        {
            if (PropertyBuildingType == BuildingType.New)
            {
                switch (PropertyType)
                {
                    case PropertyType.Flat:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_GeneratePresentation");
                        break;
                    case PropertyType.Parking:
                        IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_btn_Presentation");
                        break;
                }

                var args = new[]
                {
                    new ComplexFlatNavArgs(
                        new[] { _flatId },
                        GetRoomTypeString(_roomType),
                        AreaAll,
                        _complexInfoEntity.ObjectTitle,
                        $"{ (PropertyType == PropertyType.Flat ? AppStrings.ApartmentShort : AppStrings.CarplaceShort) } {ApartmentNumber}",
                        BuildingTitle,
                        false)
                    {
                        PropertyType = PropertyType
                    }
                };

                await NavigateTo<ComplexPresentationInfoViewModel, ComplexFlatNavArgs[]>(args);
            }
            else
            {
                _bottomSheetService.ShowPresentationBottomSheet(SharePresentation, ShowPresentation, SendEmailPresentation);
            }
        }

        /// <summary>
        /// Opens the building presentation at the given URL; nothing happens when BuildingId is not
        /// an integer.
        /// </summary>
        private async Task ShowBuildingPresentationAsync(string url)
        {
            IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_tabpic_PresentationFlat");

            if (!int.TryParse(_complexInfoEntity.BuildingId, out int buildingId))
            {
                return;
            }

            var args = new BuildingPresentationArgs(buildingId, url)
            {
                Title = _complexInfoEntity.ObjectTitle,
                SubTitle = _complexInfoEntity.BuildingTitle,
            };

            await NavigateTo<BuildingPresentationViewModel, BuildingPresentationArgs>(args);
        }

        /// <summary>
        /// Opens the mortgage calculator with the unit's total cost. The cast to int drops the
        /// fraction, so 5999999.9 becomes 5999999.
        /// </summary>
        private async Task OpenMortgageCalculator()
        {
            StringExtensions.TryParseFloat(_complexInfoEntity.TotalCost, out float totalCost);

            var initialData = new MortgageCalculatorInitialArgs((int)totalCost);
            await NavigationService.Navigate<MortgageCalculatorViewModel, MortgageCalculatorInitialArgs>(initialData);
        }

        /// <summary>
        /// Passes building, object and unit ids to the page for ordering additional finishing.
        /// </summary>
        private async Task OpenFinishAdditionalOrder()
        {
            var args = new FinishAdditionalOrderNavArgs
            {
                BuildingId = _complexInfoEntity.BuildingId,
                ObjectId = _complexInfoEntity.ObjectId,
                FlatId = _flatId
            };

            await NavigateTo<FinishAdditionalOrderViewModel, FinishAdditionalOrderNavArgs>(args);
        }

        /// <summary>
        /// Requests the commercial presentation to be sent by email. An empty email or one rejected
        /// by EmailAddressAttribute shows an alert and sends nothing.
        /// </summary>
        private async Task SendEmailPresentation(string name, string email)
        {
            var request = new ComplexPresentationRequestDto { FlatIds = new int[] { _flatId }, Name = name };
            if (!email.IsNotNullNorEmpty() || !new EmailAddressAttribute().IsValid(email))
            {
                Dialog.Alert("Email указан неверно", null, "ОК");
                return;
            }

            await _searchObjectsManager.CommercialPresentationGenerate(_complexInfoEntity.ObjectId, email);
        }

        /// <summary>
        /// Generates the commercial presentation link for the object and shares it inside a
        /// prepared text with area, object, building and number. An empty link shows the generic
        /// error alert.
        /// </summary>
        private async Task SharePresentation(string name, string email)
        {
            var url = await _searchObjectsManager.CommercialPresentationGenerate(_complexInfoEntity.ObjectId);

            if (url.IsNotNullNorEmpty())
            {
                var request = new ShareTextRequest
                {
                    Text = $"В продолжение нашего разговора высылаю Вам информацию по помещению " +
                            $"{AreaAll} м² в жилом комплексе «{_complexInfoEntity.ObjectTitle}», " +
                            $"{BuildingTitle}, {FlatNumber}\n{url}",
                    Title = "Поделиться"
                };

                await Share.RequestAsync(request);
            }
            else
            {
                Dialog.Alert(AppResources.Error, null, "ОК");
            }
        }

        /// <summary>
        /// Generates the same commercial presentation link and opens it through the platform; an
        /// empty link shows the generic error alert.
        /// </summary>
        private async Task ShowPresentation(string name, string email)
        {
            var url = await _searchObjectsManager.CommercialPresentationGenerate(_complexInfoEntity.ObjectId);

            if (url.IsNotNullNorEmpty())
            {
                await Task.Run(() => IoCProvider.Resolve<IPlatformAction>().OpenUrl(url));
            }
            else
            {
                Dialog.Alert(AppResources.Error, null, "ОК");
            }
        }

        private async Task ShowMainSearch()
        {
            IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_GoToMainScreen");
            await this.NavigateTo<MainViewModel>();
        }

        private async Task ShowBuyConditionsAsync()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Opens the object page for this unit's object and building. Convert.ToInt32 returns 0 for
        /// a null id and throws for non-numeric text.
        /// </summary>
        private async Task GoToDescription()
        {
            IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_CorpusDescription");
            await this.NavigateTo<ObjectViewModel, ObjectNavigationArgs>(new ObjectNavigationArgs
            {
                Id = System.Convert.ToInt32(_complexInfoEntity.ObjectId),
                Title = _complexInfoEntity.ObjectTitle,
                Subtitle = _complexInfoEntity.BuildingTitle,
                BuildingId = System.Convert.ToInt32(_complexInfoEntity.BuildingId),
                BuildingType = PropertyBuildingType,
                PropertyType = PropertyType
            });
        }

        /// <summary>
        /// Opens the map. New buildings label the pin with the address and other buildings with the
        /// object title; the label holds a literal backslash-n between object and building.
        /// </summary>
        private async Task ShowOnMapAsync()
        {
            switch (PropertyType)
            {
                case PropertyType.Flat:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_ShowMap");
                    break;
                case PropertyType.Parking:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descParkingPlace_btn_ShowMap");
                    break;
                case PropertyType.Storage:
                    IoCProvider.Resolve<IAnalyticsService>().Report("page_descStoreRoom_btn_ShowMap");
                    break;
            }

            var args = new AppartmentOnMapAgrs
            {
                Address = PropertyBuildingType == BuildingType.New ? _complexInfoEntity.Address : _complexInfoEntity.ObjectTitle,
                Latitude = _complexInfoEntity.Latitude,
                Longitude = _complexInfoEntity.Longitude,
                Label = $"{_complexInfoEntity.ObjectTitle}\\n{_complexInfoEntity.BuildingTitle}"
            };

            await this.NavigateTo<AppartmentMapViewModel, AppartmentOnMapAgrs>(args);
        }

        /// <summary>
        /// Builds the room-type text. Empty input gives an empty string, and parking gets a fixed
        /// word whatever the input. A leading digit gives digit, room word and apartment word:
        /// "2..." becomes "2 &lt;room&gt; &lt;apartment&gt;". Anything else is shown as a studio.
        /// </summary>
        private string GetRoomTypeString(string roomType)
        {
            if (roomType.IsNullOrEmpty())
            {
                return string.Empty;
            }
            else if (PropertyType == PropertyType.Parking)
            {
                return "паркингу";
            }
            else if (roomType.First().ToString().IsNumeric())
            {
                return $"{roomType.First()} {AppStrings.RoomedString} {AppStrings.ApartmentString}";
            }

            return AppStrings.StudioString;
        }

        /// <summary>
        /// Opens the finishing gallery titled with the tapped item and passes the whole finishing
        /// list; a BuildingId that is not an integer becomes 0 through TryParse.
        /// </summary>
        private Task OpenFinish(FinishItemViewModel item)
        {
            int.TryParse(_complexInfoEntity.BuildingId, out var buildingId);

            return NavigateTo<ObjectPhotosViewModel, ObjectPhotosNavArgs>(new ObjectPhotosNavArgs
            {
                Title = item.PhotoTitle,
                Subtitle = AppStrings.FinishString,
                Id = _complexInfoEntity.ObjectId,
                BuildingId = buildingId,
                FinishingsList = FinishItems.ToList(),
                IsProgress = false
            });
        }

        /// <summary>
        /// Opens the mortgage filter page and waits for its result. Null means the user left
        /// without applying, so nothing changes; otherwise the new filter is published globally and
        /// comes back through OnMortgageSelectionFilterChanged.
        /// </summary>
        private async Task OpenMortgageSelectionFilter()
        {
            var navArgs = await NavigationService.Navigate<MortgageSelectionViewModel, MortgageSelectionEntity, MortgageSelectionEntity>(_mortgageSelectionFilter);
            if (navArgs == null)
            {
                return;
            }

            FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(navArgs);
        }

        /// <summary>
        /// Handles a published filter change. Messages for another building type or with an equal
        /// filter are ignored. Otherwise the filter and chips are replaced and the details are
        /// fetched again, but only the top mortgage offers are taken from the response.
        /// </summary>
        private async void OnMortgageSelectionFilterChanged(FiltersChangedMessage message)
        {
            var mortgageSelection = message.FilterSettings.MortgageSelection;
            if (message.BuildingType != PropertyBuildingType || _mortgageSelectionFilter.Equal(mortgageSelection))
            {
                return;
            }

            _mortgageSelectionFilter = mortgageSelection;
            SetMortgageFilterItems(mortgageSelection);

            await ExceptionInterceptor.Intercept(async () =>
            {
                var newDetails = await GetComplexInfo();
                if (newDetails == null)
                {
                    return;
                }

                // The offers are also stored on the entity so it matches what the list shows.
                _complexInfoEntity.TopMortgageOffers = newDetails.TopMortgageOffers;
                SetMortgageOffers(newDetails.TopMortgageOffers);
            });
        }

        /// <summary>
        /// Rebuilds the chips in place from the entity; a null or default entity clears them.
        /// MortgageFiltersCount depends on the chips, so it is raised with them.
        /// </summary>
        private void SetMortgageFilterItems(MortgageSelectionEntity entity)
        {
            if (entity.IsNullOrDefault())
            {
                MortgageFilterItems.ReplaceWith(Enumerable.Empty<MortgageFilterItemViewModel>());
            }
            else
            {
                var filterItems = CreateMortgageFilterItems(entity);
                MortgageFilterItems.ReplaceWith(filterItems);
            }

            RaisePropertyChanged(nameof(MortgageFilterItems));
            RaisePropertyChanged(nameof(MortgageFiltersCount));
        }

        /// <summary>
        /// Builds one chip per active criterion. Tapping a chip copies the current
        /// _mortgageSelectionFilter, as it is at tap time, with that one criterion set to null (or
        /// that one mortgage type removed) and publishes it globally. Banks get no chip and are
        /// counted separately by MortgageFiltersCount.
        /// </summary>
        private List<MortgageFilterItemViewModel> CreateMortgageFilterItems(MortgageSelectionEntity entity)
        {
            var filterItems = new List<MortgageFilterItemViewModel>();

            // Payments and credit term use 0 as "not set", so a stored 0 shows no chip.
            var initialPayment = entity.InitialPayment ?? 0;
            if (initialPayment != 0)
            {
                var initialPaymentItem = new MortgageFilterItemViewModel($"{initialPayment.ToCostString()} {Constants.RubleSymbol}", () =>
                {
                    var newEntity = new MortgageSelectionEntity(null, _mortgageSelectionFilter.MonthlyPayment, _mortgageSelectionFilter.CreditTerm, _mortgageSelectionFilter.Rate,
                                                            _mortgageSelectionFilter.Banks, _mortgageSelectionFilter.MortgageTypes);
                    FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(newEntity);
                });
                filterItems.Add(initialPaymentItem);
            }

            var monthlyPayment = entity.MonthlyPayment ?? 0;
            if (monthlyPayment != 0)
            {
                var monthlyPaymentItem = new MortgageFilterItemViewModel($"{monthlyPayment.ToCostString()} {Constants.RubleSymbol}", () =>
                {
                    var newEntity = new MortgageSelectionEntity(_mortgageSelectionFilter.InitialPayment, null, _mortgageSelectionFilter.CreditTerm, _mortgageSelectionFilter.Rate,
                                                                _mortgageSelectionFilter.Banks, _mortgageSelectionFilter.MortgageTypes);
                    FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(newEntity);
                });
                filterItems.Add(monthlyPaymentItem);
            }

            var creditTerm = entity.CreditTerm ?? 0;
            if (creditTerm != 0)
            {
                // The credit term text comes from GetMonthForm for the stored number.
                var creditTermItem = new MortgageFilterItemViewModel(PropertyEndingsTitleHelper.GetMonthForm(creditTerm), () =>
                {
                    var newEntity = new MortgageSelectionEntity(_mortgageSelectionFilter.InitialPayment, _mortgageSelectionFilter.MonthlyPayment, null, _mortgageSelectionFilter.Rate,
                                                                _mortgageSelectionFilter.Banks, _mortgageSelectionFilter.MortgageTypes);
                    FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(newEntity);
                });
                filterItems.Add(creditTermItem);
            }

            // Rate uses -1 as "not set" instead of 0, so a 0 rate still gets a "0 %" chip. A comma
            // decimal separator is turned into a dot: 7,5 is shown as "7.5 %".
            var rate = entity.Rate ?? -1;
            if (rate != -1)
            {
                var rateItem = new MortgageFilterItemViewModel($"{rate.ToString().ReplaceCommaWithDot()} %", () =>
                {
                    var newEntity = new MortgageSelectionEntity(_mortgageSelectionFilter.InitialPayment, _mortgageSelectionFilter.MonthlyPayment, _mortgageSelectionFilter.CreditTerm, null,
                                                                _mortgageSelectionFilter.Banks, _mortgageSelectionFilter.MortgageTypes);
                    FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(newEntity);
                });
                filterItems.Add(rateItem);
            }

            var mortgageTypes = entity.MortgageTypes;
            if (mortgageTypes.IsNotNullNorEmpty())
            {
                // One chip per selected mortgage type; removal drops that instance from a copy of
                // the current list.
                foreach (var mortgageType in mortgageTypes)
                {
                    var item = new MortgageFilterItemViewModel(mortgageType.MortgageTypeName, () =>
                    {
                        var newMortgageTypes = _mortgageSelectionFilter.MortgageTypes.ToList();
                        newMortgageTypes.Remove(mortgageType);

                        var newEntity = new MortgageSelectionEntity(_mortgageSelectionFilter.InitialPayment, _mortgageSelectionFilter.MonthlyPayment, _mortgageSelectionFilter.CreditTerm, _mortgageSelectionFilter.Rate,
                                                                    _mortgageSelectionFilter.Banks, newMortgageTypes);
                        FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(newEntity);
                    });
                    filterItems.Add(item);
                }
            }

            return filterItems;
        }

        /// <summary>
        /// Opens the list of all mortgage offers for this unit.
        /// </summary>
        private Task OpenAllMortgageOffers()
        {
            var navArgs = CreateAllMortgageOffersArgs();

            return NavigationService.Navigate<AllMortgageOffersViewModel, AllMortgageOffersArgs>(navArgs);
        }

        /// <summary>
        /// Opens the same list but asks it to jump straight to the tapped bank and offer.
        /// </summary>
        private Task OpenMortgageOffer(MortgageShortInfoItemViewModel item)
        {
            var navArgs = CreateAllMortgageOffersArgs();
            navArgs.ImmediatelyGoToBankId = item.BankId;
            navArgs.ImmediatelyGoToOfferId = item.OfferId;

            return NavigationService.Navigate<AllMortgageOffersViewModel, AllMortgageOffersArgs>(navArgs);
        }

        /// <summary>
        /// Builds the offers page arguments. An entity Id that is not an integer becomes 0; the
        /// subtitle joins object, building and FlatNumber.
        /// </summary>
        private AllMortgageOffersArgs CreateAllMortgageOffersArgs()
        {
            int.TryParse(_complexInfoEntity.Id, out var complexId);
            var subTitle = $"{_complexInfoEntity.ObjectTitle}, {_complexInfoEntity.BuildingTitle}, {FlatNumber}";

            var navArgs = new AllMortgageOffersArgs(complexId, null) { SubTitle = subTitle };

            return navArgs;
        }

        /// <summary>
        /// Replaces the offer list with the given offers; null leaves the current list untouched.
        /// </summary>
        private void SetMortgageOffers(MortgageShortInfoEntity[] entities)
        {
            if (entities == null)
            {
                return;
            }

            var screenEntities = entities.Select(mortgageOffer => new MortgageShortInfoItemViewModel(mortgageOffer));
            MortgageOfferItems.SwitchTo(screenEntities);
        }
    }
}
