/*
 * Shows special offers from developers together with a banner strip, and lets the user narrow the
 * offers by developer. Initialize runs LoadData. LoadData asks IDevelopersManager for offers
 * limited to the ids in DevelopersItemsCollection, then for banner offers, and replaces both bound
 * collections on the main thread. The filter command opens the developer picker with the current
 * developers preselected, replaces the collection with the returned choices, and reloads. Tapping
 * an offer row or a banner image opens that offer's detail page with its id, developer and end
 * date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Item;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.NavigationArgs.Developers;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchBuildings;

namespace DorraVex.Core.ViewModels.SpecialOffers
{
    public class SpecialOffersViewModel : BasePageModel
    {
        private readonly IDevelopersManager _developersManager;

        private MvxObservableCollection<DeveloperSpecialOfferItemViewModel> specialOffers;
        private MvxObservableCollection<ImageBannerItemViewModel> _offersBanner;

        private IMvxCommand filterCommand;
        private IMvxCommand storyCommand;
        private IMvxCommand<DeveloperSpecialOfferItemViewModel> selectionChangedCommand;

        public override string Title => AppStrings.SpecialOffers;
        public MvxObservableCollection<DeveloperSpecialOfferItemViewModel> SpecialOffers
        {
            get => specialOffers;
            set => SetProperty(ref specialOffers, value);
        }
        public MvxObservableCollection<ImageBannerItemViewModel> OffersBanner
        {
            get => _offersBanner;
            set => SetProperty(ref _offersBanner, value);
        }

        /// <summary>
        /// Holds the current developer filter. It starts empty and is refilled only by
        /// OnFilterExecute. Only each item's Entity is read from it, both for the ids LoadData
        /// sends and for the picker's preselection.
        /// </summary>
        public MvxObservableCollection<SearchFilterDeveloperItemViewModel> DevelopersItemsCollection { get; }

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public IMvxCommand FilterCommand => filterCommand ?? (filterCommand = new MvxAsyncCommand(OnFilterExecute));
        public IMvxCommand StoryCommand => storyCommand ?? (storyCommand = new MvxAsyncCommand(OpenStory));
        public IMvxCommand<DeveloperSpecialOfferItemViewModel> SelectionChangedCommand =>
            selectionChangedCommand ?? (selectionChangedCommand = new MvxAsyncCommand<DeveloperSpecialOfferItemViewModel>(OnSelectionChangedExecute));

        private async Task OnSelectionChangedExecute(DeveloperSpecialOfferItemViewModel item)
        {
            // The row's developer name becomes the detail page title.
            await NavigateTo<DeveloperSpecialOfferViewModel, SpecialOfferNavigationArgs>(new SpecialOfferNavigationArgs
            {
                Id = item.Id,
                Title = item.Developer,
                DeveloperId = item.DeveloperId,
                DateEnd = item.Date
            });
        }

        public SpecialOffersViewModel(
            IDevelopersManager developersManager)
        {
            _developersManager = developersManager;
            DevelopersItemsCollection = new MvxObservableCollection<SearchFilterDeveloperItemViewModel>();
        }

        /// <summary>
        /// Used as a method group in LoadData's Select. The developer name is taken from the offer
        /// itself.
        /// </summary>
        DeveloperSpecialOfferItemViewModel SetupItem(Data.Entity.Developers.OfferEntity offer) =>
            new DeveloperSpecialOfferItemViewModel(offer, offer.DeveloperName);

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        private async Task OnFilterExecute()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_promo_icon_Developer");
            // Every developer currently in the filter is passed as selected, so the picker opens
            // showing the active filter.
            var selectableItems = DevelopersItemsCollection.Select(vm => new SelectableDeveloperItemViewModel(vm.Entity, true)).ToList();
            var itemsResult = await NavigationService.Navigate<SelectDevelopersViewModel, SelectDevelopersNavigationArgs, List<SelectableDeveloperItemViewModel>>(
                new SelectDevelopersNavigationArgs
                {
                    ViewModels = selectableItems,
                    SpecialOffer = true
                });

            // A null result leaves both the filter and the loaded data unchanged.
            if (itemsResult == null)
                return;

            DevelopersItemsCollection.Clear();
            // The rebuilt items get null for their remove command. This class only ever reads
            // their Entity.
            var result = itemsResult.Select(vm => new SearchFilterDeveloperItemViewModel(vm.Entity, null));
            DevelopersItemsCollection.AddRange(result);

            await LoadData();
        }

        async Task OpenStory()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_promo_icon_ShowStories_ad");
            await NavigateTo<Onboardings.OnBoardingViewModel, OnBoardingNavigationArgs>(new OnBoardingNavigationArgs
            {
                ShowTutorial = false,
                CloseAfterShow = true,
                ShowViewed = true
            });
        }

        public async Task LoadData()
        {
            // Loading is set before the intercepted work and cleared after Intercept completes.
            // That also covers the early return when there is no connection.
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var devs = DevelopersItemsCollection.Select(x => x.Entity.Id).ToArray();
                var offers = await _developersManager.GetOffersAsync(devs);
                // With no offers an alert is shown and neither bound collection is replaced, so
                // the previous results stay on screen.
                if (offers.IsNullOrEmpty())
                {
                    Dialog.Alert(AppResources.UnfortunatelyNotFound, null, "ОК");
                    Loading = false;
                    return;
                }

                // items stays deferred. The row view models are created when the new collection is
                // built on the main thread below.
                var items = offers.Select(SetupItem);

                // Banner Offers
                var bannerOffers = await _developersManager.GetSpecialOffersBannerAsync();
                // A banner with an end date shows it formatted as dd MMMM yyyy in ru-ru culture,
                // wrapped in fixed text. Without an end date the preview description is shown
                // instead. A null DeveloperId becomes 0.
                var bannerItems = bannerOffers.Select(offer => new ImageBannerItemViewModel(offer.Image, offer.Id, offer.DeveloperId.GetValueOrDefault(),
                    offer.DateEnd.HasValue ? $"По {offer.DateEnd.Value.ToString("dd MMMM yyyy г.", CultureInfo.GetCultureInfo("ru-ru"))}" : offer.PreviewDescription, offer.DeveloperName, OnSelectedBannerImage));

                // Both collections are replaced by new instances, so SetProperty raises a property
                // change for the bindings instead of per-item collection events.
                InvokeOnMainThread(() =>
                {
                    SpecialOffers = new MvxObservableCollection<DeveloperSpecialOfferItemViewModel>(items);
                    OffersBanner = new MvxObservableCollection<ImageBannerItemViewModel>(bannerItems);
                });
               
            });

            Loading = false;
        }

        /// <summary>
        /// This is the callback handed to each banner item. Its arguments come from the banner
        /// offer fields above, and dateEnd arrives as already formatted text.
        /// </summary>
        private async Task OnSelectedBannerImage(int offerId, int developerId, string developer, string dateEnd)
        {
            await NavigateTo<DeveloperSpecialOfferViewModel, SpecialOfferNavigationArgs>(new SpecialOfferNavigationArgs
            {
                Id = offerId,
                Title = developer,
                DeveloperId = developerId,
                DateEnd = dateEnd
            });
        }
    }
}
