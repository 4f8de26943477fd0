/*
 * Backs a page that describes one building of an object, either residential or commercial. Prepare
 * copies the identifiers, header texts and types from the navigation arguments, and Initialize
 * then runs LoadData. LoadData fetches the entity, a map image, the finishings and the mortgage
 * offers, and fills the fields and bindable collections the page shows. Most other members are
 * commands that report an analytics event and navigate to another page, building their arguments
 * from what LoadData stored, so they depend on loading having finished with an entity. Photos and
 * SelectedIndex together drive a gallery position indicator, and FinishItems shows one tile per
 * finishing title while the full finishing list is kept for the detail page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Item;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Commission;
using DorraVex.Core.ViewModels.Common;
using DorraVex.Core.ViewModels.MortgageSelection;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.NavigationArgs.MortgageSelection;
using DorraVex.Core.ViewModels.NavigationArgs.Object;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;
using DorraVex.Core.ViewModels.NavigationArgs.Presentation;
using DorraVex.Core.ViewModels.Maps;
using DorraVex.Core.ViewModels.Photos;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    /// <summary>
    /// Receives ObjectNavigationArgs through Prepare; Title and Subtitle override the base page
    /// header with the values copied there.
    /// </summary>
    public class ObjectViewModel : BasePageModel, IMvxViewModel<ObjectNavigationArgs>
    {
        private string _title = string.Empty;
        /// <summary>
        /// _objectId is the id from navigation, which LoadData and the photo pages use, while most
        /// other navigation uses the loaded entity's Id; _buildingId selects the building and is
        /// sent with almost every request.
        /// </summary>
        private int _objectId;
        private int _buildingId;
        
        /// <summary>
        /// Set only inside LoadData; it stays null until the fetch completes and after a failed
        /// fetch, which LoadData checks before building Photos.
        /// </summary>
        private ObjectEntity _objectEntity;
        private string _subtitle;
       
        private PropertyType _propertyType;

        /// <summary>
        /// Copied from the entity in LoadData and read only by OpenMapAsync to place the map pin.
        /// </summary>
        private double latitude;
        private double longitude;

        private List<NameValuePair> _technicalDescription;
        private List<string> _advantages;
        private Dictionary<string, string> _presentations;
        private string _panoramas;
        /// <summary>
        /// Lowest cost copied from the entity, formatted into the map label by ToCostMlnString.
        /// </summary>
        private double _costMin;

        /// <summary>
        /// Chooses the fetch in LoadData (New uses the residential call with the mortgage filter,
        /// any other value the commercial call) and is forwarded to several child pages.
        /// </summary>
        public BuildingType ObjectBuildingType { get; private set; }

        public override string Title => _title;

        public override string Subtitle => _subtitle;

        private MvxObservableCollection<IObjectPageViewModel> items;
        public MvxObservableCollection<IObjectPageViewModel> Items
        {
            get => items;
            set
            {
                SetProperty(ref this.items, value);
            }
        }

        /// <summary>
        /// Filled by SetMortgageOffers, which replaces the contents rather than the collection, so
        /// bindings to it stay attached.
        /// </summary>
        public MvxObservableCollection<MortgageShortInfoItemViewModel> MortgageOfferItems { get; } = new MvxObservableCollection<MortgageShortInfoItemViewModel>();

        public bool HasComplexPresentation { get; set; } = true;

        private readonly ISearchObjectsManager _searchObjectsManager;
        private readonly IPreferencesProvider _preferencesProvider;

        /// <summary>
        /// Builds most page commands once here; the remaining commands are created lazily by their
        /// property getters on first access.
        /// </summary>
        public ObjectViewModel(ISearchObjectsManager searchObjectsManager, IPreferencesProvider preferencesProvider)
        {
            _searchObjectsManager = searchObjectsManager;
            _preferencesProvider = preferencesProvider;
            OpenWebCamerasCommand = new MvxAsyncCommand(OpenWebCameras);
            OpenMapCommand = new SafeAsyncCommand(OpenMapAsync);
            OpenPanoramasCommand = new SafeAsyncCommand(OpenPanoramsAsync);
            OpenDocumentsCommand = new SafeAsyncCommand(OpenDocumentsAsync);
            OpenBookingRulesCommand = new SafeAsyncCommand(OpenBookingRulesAsync);
            OpenDealsRulesCommand = new SafeAsyncCommand(OpenDealsRulesAsync);
            CommissionCommand = new SafeAsyncCommand(CommissionClick);
            CardTermsCommand = new SafeAsyncCommand(OnCardTermsCommand);
            BuildingStageCommand = new SafeAsyncCommand(OpenBuildingStages);
            OnBuildingPresentationCommand = new SafeAsyncCommand(OnBuildingPresentation);
        }

        private MvxObservableCollection<ImagePlanItemViewModel> _photos;
        public MvxObservableCollection<ImagePlanItemViewModel> Photos
        {
            get => _photos;
            set
            {
                SetProperty(ref _photos, value);
            }
        }

        private IMvxCommand<ImagePlanItemViewModel> _selectionChangedCommand;
        public IMvxCommand<ImagePlanItemViewModel> SelectionChangedCommand => _selectionChangedCommand ??
                                                                              (_selectionChangedCommand =
                                                                                  new MvxAsyncCommand<ImagePlanItemViewModel>(
                                                                                      OnSelectionChangedExecute));

        private bool hasFinishings;
        public bool HasFinishings
        {
            get => hasFinishings;
            set
            {
                SetProperty(ref hasFinishings, value);
            }
        }

        private IEnumerable<FinishItemViewModel> _allFinishingsViewModel;
        private MvxObservableCollection<FinishItemViewModel> _finishItems;

        public MvxObservableCollection<FinishItemViewModel> FinishItems
        {
            get => _finishItems;
            set
            {
                SetProperty(ref _finishItems, value);
            }
        }

        private int _selectedIndex;
        /// <summary>
        /// Setting the index also rebuilds the one-based position text when Photos exists: with 5
        /// photos and value 0 it reads "1 / 5", and an empty gallery shows "0 / 0". The text
        /// changes only here, which is why LoadData sets the index again after replacing Photos.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                SetProperty(ref _selectedIndex, value);

                if (Photos.IsNotNull())
                {
                    CurrentIndexIndicator = Photos.Count == 0 ? "0 / 0" : $"{value + 1} / {Photos.Count}";

                    RaisePropertyChanged(nameof(CurrentIndexIndicator));
                }
            }
        }

        public string CurrentIndexIndicator { get; set; }

        private IMvxCommand<FinishItemViewModel> _openFinishCommand;

        public IMvxCommand<FinishItemViewModel> OpenFinishCommand => _openFinishCommand ?? (_openFinishCommand = new MvxAsyncCommand<FinishItemViewModel>(OpenFinish));

        public IMvxAsyncCommand OpenWebCamerasCommand { get; }

        public ISafeAsyncCommand OpenMapCommand { get; }

        public ISafeAsyncCommand OpenDocumentsCommand { get; }

        public ISafeAsyncCommand OpenDealsRulesCommand { get; }

        public ISafeAsyncCommand OpenBookingRulesCommand { get; }

        public ISafeAsyncCommand OpenPanoramasCommand { get; }

        public ISafeAsyncCommand CommissionCommand { get; }

        public ISafeAsyncCommand CardTermsCommand { get; }

        public ISafeAsyncCommand BuildingStageCommand { get; }

        private IMvxCommand _flatsClickCommand;
        public IMvxCommand FlatsClickCommand =>
            _flatsClickCommand ?? (_flatsClickCommand = new MvxAsyncCommand(OnFlatsClickCommand));

        private IMvxCommand _technicalDescriptionClickCommand;
        public IMvxCommand TechnicalDescriptionClickCommand => _technicalDescriptionClickCommand ??
                                                               (_technicalDescriptionClickCommand =
                                                                   new MvxAsyncCommand(OnTechnicalDescriptionCommand));

        private IMvxCommand _advantagesCommand;
        public IMvxCommand AdvantagesCommand => _advantagesCommand ?? (_advantagesCommand = new MvxAsyncCommand(OnAdvantagesCommand));

        private IMvxCommand<MortgageShortInfoItemViewModel> _openMortgageOfferCommand;
        public IMvxCommand<MortgageShortInfoItemViewModel> OpenMortgageOfferCommand =>
            _openMortgageOfferCommand ?? (_openMortgageOfferCommand =
                new MvxAsyncCommand<MortgageShortInfoItemViewModel>(OpenMortgageOffer));

        private IMvxCommand _openAllMortgageOffersCommand;
        public IMvxCommand OpenAllMortgageOffersCommand =>
            _openAllMortgageOffersCommand ??
            (_openAllMortgageOffersCommand = new MvxAsyncCommand(OpenAllMortgageOffers));

        /// <summary>
        /// These read the loaded entity, so they only hold meaningful values after LoadData has set
        /// it; LoadData raises their change notifications once it has.
        /// </summary>
        public bool HasWebCamera => _objectEntity.HasWebCamera;
        public bool HasConstructionProgress => _objectEntity.HasConstructionProgress;

        public Dictionary<string, string> AllObjectPresentations => _objectEntity.Presentations;

        private IMvxCommand _buildingPresentationClickCommand;
        public IMvxCommand BuildingPresentationClickCommand => _buildingPresentationClickCommand ??
                                                               (_buildingPresentationClickCommand =
                                                                   new MvxAsyncCommand(() => OnLinkClickCommand(BuildingPresentationUrl)));

        /// <summary>
        /// Looks up the presentation whose key is the building id as text, for example key "42" for
        /// building 42, skipping entries with an empty link; false when the entity has no
        /// presentations dictionary.
        /// </summary>
        public bool HasBuildingPresentation
        {
            get
            {
                if (_objectEntity.Presentations is null)
                    return false;

                var buildingPresentation = _objectEntity.Presentations.FirstOrDefault(presentation =>
                    presentation.Key == _buildingId.ToString() && !string.IsNullOrEmpty(presentation.Value));

                return !string.IsNullOrEmpty(buildingPresentation.Value);
            }
        }

        /// <summary>
        /// Uses the same key lookup as HasBuildingPresentation; both the external link command and
        /// the presentation page arguments read it.
        /// </summary>
        public string BuildingPresentationUrl
        {
            get
            {
                if (_objectEntity.Presentations is null)
                    return string.Empty;

                var buildingPresentation = _objectEntity.Presentations.FirstOrDefault(presentation =>
                    presentation.Key == _buildingId.ToString() && !string.IsNullOrEmpty(presentation.Value));

                if (buildingPresentation.IsNull())
                    return string.Empty;

                return buildingPresentation.Value;
            }
        }

        /// <summary>
        /// Opens the in-app presentation page for this building with the current header, whereas
        /// BuildingPresentationClickCommand hands the link to the platform instead.
        /// </summary>
        private async Task OnBuildingPresentation()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_PresentationFlat");

            var navArgs = new BuildingPresentationArgs(_buildingId, BuildingPresentationUrl) { Title = Title, SubTitle = Subtitle };
            await NavigateTo<BuildingPresentationViewModel, BuildingPresentationArgs>(navArgs);
        }

        private bool _hasPanoramas;
        public bool HasPanoramas
        {
            get => _hasPanoramas;
            set => SetProperty(ref _hasPanoramas, value);
        }

        public ISafeAsyncCommand OnBuildingPresentationCommand { get; }

        /// <summary>
        /// Ignored while LoadData is running. The new page's title is the name of the building in
        /// the entity's list whose id matches _buildingId, or null when none matches.
        /// </summary>
        private async Task OpenWebCameras()
        {
            if (Loading)
                return;

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_tabpic_WebCamera");

            await NavigateTo<WebCamerasViewModel, ObjectNavigationArgs>(new ObjectNavigationArgs
            {
                Id = _objectEntity.Id,
                Title = _objectEntity.Buildings.FirstOrDefault(x => x.Id == _buildingId)?.Name,
                Subtitle = _objectEntity.Title
            });
        }

        /// <summary>
        /// Shows the panorama link copied from the entity in a web view that may not follow other
        /// links.
        /// </summary>
        private Task OpenPanoramsAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_tabpic_ShowPanorames");

            var args = new WebViewNavigationArgs(AppStrings.Panoramas, _panoramas, 1f, false) { CanNavigateOtherLinks = false };
            return NavigateTo<WebViewViewModel, WebViewNavigationArgs>(args);
        }

        /// <summary>
        /// Null or empty links are ignored; otherwise opening is handed to the platform action on a
        /// thread-pool task, and that task is awaited.
        /// </summary>
        private async Task OnLinkClickCommand(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                await global::System.Threading.Tasks.Task.Run(() => Mvx.IoCProvider.Resolve<IPlatformAction>().OpenUrl(url));
            }
        }

        /// <summary>
        /// Navigates only when the entity supplied technical rows. The rows are passed only for
        /// commercial buildings, so every other building type sends a null list together with the
        /// building id.
        /// </summary>
        private async Task OnTechnicalDescriptionCommand()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_TechDescription");

            if (_technicalDescription != null && _technicalDescription.Any())
            {
                await NavigateTo<TechnicalDescriptionViewModel, TechnicalDetailsArgs>(new TechnicalDetailsArgs
                {
                    BuildingId = _buildingId,
                    TechnicalDescription = ObjectBuildingType == BuildingType.Commercial ? _technicalDescription : null
                }); 
            }
        }

        /// <summary>
        /// Does nothing when the entity listed no advantages; otherwise the list itself is the
        /// navigation parameter.
        /// </summary>
        private async Task OnAdvantagesCommand()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_Benefits");

            if (_advantages != null && _advantages.Any())
            {
                await NavigateTo<AdvantagesViewModel, List<string>>(_advantages);
            }
        }

        /// <summary>
        /// Opens the full mortgage list for this building without preselecting an offer.
        /// </summary>
        private Task OpenAllMortgageOffers()
        {
            var navArgs = CreateAllMortgageOffersArgs();
            return NavigationService.Navigate<AllMortgageOffersViewModel, AllMortgageOffersArgs>(navArgs);
        }

        /// <summary>
        /// Opens the same page as OpenAllMortgageOffers, but also passes the bank and offer of the
        /// tapped tile so that page goes straight to them.
        /// </summary>
        private Task OpenMortgageOffer(MortgageShortInfoItemViewModel item)
        {
            var navArgs = CreateAllMortgageOffersArgs();
            navArgs.ImmediatelyGoToBankId = item.BankId;
            navArgs.ImmediatelyGoToOfferId = item.OfferId;
            return NavigationService.Navigate<AllMortgageOffersViewModel, AllMortgageOffersArgs>(navArgs);
        }

        /// <summary>
        /// Shared by both mortgage commands: the first constructor argument is null and the
        /// building id is passed. The subtitle joins the two header lines, so Title "A" and
        /// Subtitle "B" give "A, B", and a null part becomes empty.
        /// </summary>
        private AllMortgageOffersArgs CreateAllMortgageOffersArgs()
        {
            string subtitle = Title + ", " + Subtitle;
            return new AllMortgageOffersArgs(null, _buildingId) { SubTitle = subtitle };
        }

        /// <summary>
        /// Centers the map on the coordinates copied in LoadData, with a label built from the
        /// address, the entity's apartment count and the minimum cost.
        /// </summary>
        private async Task OpenMapAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_tabpic_ShowMap");

            var navArgs = new AppartmentOnMapAgrs()
            {
                Address = _subtitle,
                Latitude = latitude,
                Longitude = longitude,
                Label =
                    $"{_subtitle}\\n{_objectEntity.Count} {AppStrings.ApartmentShort} от {_costMin.ToCostMlnString() } млн"
            };

            await NavigateTo<AppartmentMapViewModel, AppartmentOnMapAgrs>(navArgs);
        }

        /// <summary>
        /// The documents page gets a non-null title and a subtitle that joins title and address;
        /// string concatenation turns a null part into an empty one.
        /// </summary>
        private async Task OpenDocumentsAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_Documents");

            await NavigateTo<DocumentsViewModel, ObjectNavigationArgs>(new ObjectNavigationArgs
            {
                Id = _objectEntity.Id,
                Title = _title ?? "",
                BuildingType = ObjectBuildingType,
                Subtitle = _title + ", " + _subtitle
            });
        }

        /// <summary>
        /// Fetches the booking-conditions link for the building from the developers manager and
        /// only then opens it in a web view with a fixed title and the toolbar kept visible.
        /// </summary>
        private async Task OpenBookingRulesAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_ConditionBooking");

            var link = await Mvx.IoCProvider.Resolve<IDevelopersManager>().GetBookingConditions(_buildingId);

            var args = new WebViewNavigationArgs("Условия бронирования", link, 0.7f, true)
            {
                Subtitle = _title + ", " + _subtitle,
                DontHideToolbar = true,
            };
            await NavigateTo<WebViewViewModel, WebViewNavigationArgs>(args);
        }

        /// <summary>
        /// Works like OpenBookingRulesAsync but fetches the deal-conditions link for the building.
        /// </summary>
        private async Task OpenDealsRulesAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_ConditionDeals");

            var link = await Mvx.IoCProvider.Resolve<IDevelopersManager>().GetConditionsTransactions(_buildingId);

            var args = new WebViewNavigationArgs("Условия проведения сделок", link, 0.7f, true)
            {
                Subtitle = _title + ", " + _subtitle,
                DontHideToolbar = true,
            };
            await NavigateTo<WebViewViewModel, WebViewNavigationArgs>(args);
        }

        /// <summary>
        /// Opens the flat list for this building. Returns silently when either the building id or
        /// the entity id is 0. The search is limited to this entity and this building. Statuses
        /// come from the saved New-building filter mapped to integer ids, and stay null when that
        /// filter has none.
        /// </summary>
        private async Task OnFlatsClickCommand()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_FlatGraphy");

            if (_buildingId == 0 || _objectEntity.Id == 0)
                return;

            FilterSettings filterSettings = Mvx.IoCProvider.Resolve<IPreferencesProvider>().GetFilterSettings(BuildingType.New);
            SearchObjectsEntity lifeComplex = new SearchObjectsEntity
            {
                LifeComplexesIds = new[] { _objectEntity.Id },
                BuildingIds = new List<int> { _buildingId },
                Statuses = filterSettings.StatusesTypes?.Select(type => type.ToIntId()).ToList(),
                BuildingType = ObjectBuildingType,
            };

            LifeBlockEntity lifeBlock = new LifeBlockEntity
            {
                ComplexTitle = _subtitle,
                CompletionType = _objectEntity.CompletionType,
            };

            ComplexesNavigationArgs navParams = new ComplexesNavigationArgs(lifeComplex, lifeBlock, _title, true);

            await NavigateTo<ComplexesViewModel, ComplexesNavigationArgs>(navParams);
        }

        /// <summary>
        /// Opens the terms page for the building, marked as a building id, with the joined header
        /// as subtitle.
        /// </summary>
        private async Task OnCardTermsCommand()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_ConditionTerms");

            var args = new IdNavigationArgs()
            {
                Id = _buildingId,
                IsBuilding = true,
                Subtitle = Title + ", " + Subtitle
            };

            await NavigateTo<CardTermsViewModel, IdNavigationArgs>(args);
        }

        /// <summary>
        /// Progress photos are requested with _objectId, the id from navigation, rather than the
        /// entity's id, together with the building id.
        /// </summary>
        private async Task OpenBuildingStages()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_tabpic_BuildingTimeLine");

            await NavigateTo<ObjectPhotosViewModel, ObjectPhotosNavArgs>(new ObjectPhotosNavArgs
            {
                Title = AppStrings.Progress,
                Subtitle = Title,
                Id = _objectId,
                BuildingId =  _buildingId,
                IsProgress = true,
            });
        }

        /// <summary>
        /// Fetches the commission first, with a flag for commercial buildings, then reports the
        /// event and navigates. The nested ObjectNavigation rebuilds the arguments this page was
        /// prepared with.
        /// </summary>
        private async Task CommissionClick()
        {
            var commissionResponse = await Mvx.IoCProvider.Resolve<ISearchObjectsManager>().GetCommissionByObject(_objectEntity.Id, ObjectBuildingType == BuildingType.Commercial);

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_CommissionFee_2nd_touch");

            var navParams = new CommissionNavigationArgs
            {
                Commission = commissionResponse,
                Developer = _objectEntity.DevHeader,
                Id = _objectEntity.Id,
                Title = _title,
                ObjectNavigation = new ObjectNavigationArgs
                {
                    Id = _objectEntity.Id,
                    Title = _title,
                    Subtitle = _subtitle,
                    BuildingId = _buildingId,
                    BuildingType = ObjectBuildingType,
                    PropertyType = _propertyType,
                },
                IsCommercial = ObjectBuildingType == BuildingType.Commercial,
            };

            await NavigateTo<CommissionPersonalViewModel, CommissionNavigationArgs>(navParams);
        }

        /// <summary>
        /// Opens the full-screen gallery at the tapped photo's position in Photos and passes every
        /// photo URL in order; IndexOf gives -1 for an item that is not in the collection.
        /// </summary>
        private Task OnSelectionChangedExecute(ImagePlanItemViewModel item)
        {
            int currentPosition = Photos.IndexOf(item);

            string[] photoList = Photos.Select(photoItem => photoItem.ImageUrl).ToArray();

            return NavigateTo<PhotoDetailsViewModel, PhotoDetailsNavigationArgs>(new PhotoDetailsNavigationArgs(currentPosition, false, false, null, Title, Subtitle, PropertyType.Flat, photoList));
        }

        /// <summary>
        /// Passes every finishing, not only the one-per-title set shown in FinishItems; the tapped
        /// item supplies only the page title.
        /// </summary>
        private Task OpenFinish(FinishItemViewModel item)
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_pic_Decoration");

            return this.NavigateTo<ObjectPhotosViewModel, ObjectPhotosNavArgs>(new ObjectPhotosNavArgs()
            {
                Title = item.PhotoTitle,
                Subtitle = AppStrings.FinishString,
                Id = _objectId,
                BuildingId = _buildingId,
                FinishingsList = _allFinishingsViewModel,
                IsProgress = false
            });
        }

        /// <summary>
        /// MvvmCross calls this with the navigation arguments before Initialize, so LoadData sees
        /// these ids and types; nothing is fetched here.
        /// </summary>
        public void Prepare(ObjectNavigationArgs parameter)
        {
            _objectId = parameter.Id;
            _buildingId = parameter.BuildingId;
            _title = parameter.Title;
            _subtitle = parameter.Subtitle;
            ObjectBuildingType = parameter.BuildingType;
            _propertyType = parameter.PropertyType;
        }

        public override Task Initialize()
        {
            return LoadData();
        }

        /// <summary>
        /// Keeps Loading true for the whole run and clears it on each exit path. Without a network
        /// connection it shows an alert and stops before sending any request.
        /// </summary>
        public async Task LoadData()
        {
            Loading = true;

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                Loading = false;
                return;
            }

            // Every fetch and field copy runs inside the interceptor, so a failure at one step
            // leaves the later fields unset. The null check after the interceptor stops the page
            // from building photos from a missing entity.
            await ExceptionInterceptor.Intercept(async () =>
            {
                string additionalPhoto;
                if (ObjectBuildingType == BuildingType.New)
                {
                    // The residential fetch sends the mortgage selection saved in the New-building
                    // filter.
                    var mortgage = _preferencesProvider.GetFilterSettings(BuildingType.New).MortgageSelection;

                    _objectEntity = await _searchObjectsManager.GetObjectAsync(_objectId, _buildingId, _propertyType,
                        mortgage);
                }
                else
                {
                    _objectEntity = await _searchObjectsManager.GetObjectCommercialAsync(_objectId, _buildingId);
                }

                // The map image is requested for both building types, with the building id as
                // text.
                additionalPhoto =
                    await _searchObjectsManager.GetObjectMapImageAsync(_objectId, _buildingId.ToString());

                // The map image becomes the first photo, but only when the entity already has a
                // non-empty photo list. For example, photos [p1, p2] become [map, p1, p2], while
                // an entity without photos gets no image added.
                if (!string.IsNullOrEmpty(additionalPhoto) && _objectEntity.IsNotNull() &&
                    (_objectEntity?.Photos.IsNotNullNorEmpty() ?? false)) _objectEntity?.Photos?.Insert(0, additionalPhoto);

                // Finishings are loaded only for flats in new buildings; in every other case
                // HasFinishings keeps its current value.
                if (ObjectBuildingType == BuildingType.New && _propertyType == PropertyType.Flat)
                {

                    var finishings =
                        await _searchObjectsManager.GetBuildingFinishingsAsync(_buildingId);

                    if (finishings.IsNotNullNorEmpty())
                    {
                        HasFinishings = true;

                        // Only the first photo of each finishing is used. The query is deferred,
                        // so each enumeration creates new item view models.
                        _allFinishingsViewModel = finishings.Select(item => new FinishItemViewModel(item.Title, item.Photo[0]));

                        // FinishItems keeps the first item for each title: titles X, X, Y give two
                        // tiles, X and Y.
                        InvokeOnMainThread(() =>
                        {
                            FinishItems = new MvxObservableCollection<FinishItemViewModel>(
                                _allFinishingsViewModel
                                    .GroupBy(item => item.PhotoTitle)
                                    .Select(grp => grp.First()));
                        }, true);
                    }
                    else
                    {
                        HasFinishings = false;
                    }
                }

                // A null offer array leaves MortgageOfferItems unchanged.
                SetMortgageOffers(_objectEntity.TopMortgageOffers);

                _technicalDescription = _objectEntity.TechnicalDescriptionArr;

                HasPanoramas = _objectEntity.HasPanoramas;
                _panoramas = _objectEntity.Panoramas;
                _presentations = _objectEntity.Presentations;

                latitude = _objectEntity.Latitude;
                longitude = _objectEntity.Longitude;
                _advantages = _objectEntity.Advantages;
                _costMin = _objectEntity.CostMin;
            });

            // Stops here when no entity was loaded, leaving Photos unset and the entity-backed
            // notifications unraised.
            if (_objectEntity is null)
            {
                Loading = false;
                return;
            }

            InvokeOnMainThread(() =>
            {
                // When the entity has no photo list, the collection starts empty.
                Photos = new MvxObservableCollection<ImagePlanItemViewModel>(_objectEntity.Photos
                    ?.Select(
                        x => new ImagePlanItemViewModel(x, OnSelectionChangedExecute, true) { })
                    ?? Enumerable.Empty<ImagePlanItemViewModel>());
            }, true);

            // Set after Photos so the position indicator is computed from the new collection.
            SelectedIndex = 0;
            // The entity-backed flags have no backing fields, so their bindings must be told to
            // read them again now.
            await RaisePropertyChanged(nameof(HasWebCamera));
            await RaisePropertyChanged(nameof(HasBuildingPresentation));
            await RaisePropertyChanged(nameof(HasConstructionProgress));
            Loading = false;
        }

        /// <summary>
        /// Wraps each offer in a tile view model and swaps the tiles into the existing collection.
        /// </summary>
        private void SetMortgageOffers(MortgageShortInfoEntity[] entities)
        {
            if (entities is null)
            {
                return;
            }

            var mortgageOfferItems = entities.Select(bankOffer => new MortgageShortInfoItemViewModel(bankOffer));
            MortgageOfferItems.ReplaceWith(mortgageOfferItems);
        }
    }
}
