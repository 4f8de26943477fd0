/*
 * Backs the "More" tab. Each menu command reports a named analytics event and then opens a page,
 * an external link or the phone dialer. It also shows the selected city, which starts from
 * AppSettings.CityObject and follows every CityChangedMessage. The city picker publishes that same
 * message, so this model updates through the same path as other listeners. DoSubscribe and
 * DoUnsubscribe set up and remove the single messenger subscription.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.ViewModels.About;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cities;
using DorraVex.Core.ViewModels.Contacts;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.Idea;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Core.ViewModels.LifeComplexNear;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Onboardings;
using DorraVex.Core.ViewModels.SearchApartments.Search;
using DorraVex.Core.ViewModels.SpecialOffers;
using DorraVex.Core.ViewModels.VideoLessons;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels
{
    using DorraVex.Core.Interfaces;
    using DorraVex.Core.Commands;
    using DorraVex.Core.Resources;
    using DorraVex.Core.ViewModels.Cabinet;
    public class SideMenuViewModel : BasePageModel
    {
        private CityEntity _selectedCity;

        /// <summary>
        /// MvvmCross messenger subscriptions are weak by default, so this token has to be kept for
        /// OnMessage to go on receiving messages, and it is also needed to unsubscribe.
        /// </summary>
        private MvxSubscriptionToken _subCityChangedMessage;
        public override string Title => AppStrings.More;

        public string SelectedCityName => _selectedCity?.Name;

        /// <summary>
        /// Every command property here is expression-bodied, so each read builds a new command
        /// instance.
        /// </summary>
        public ISafeAsyncCommand SelectCityCommand => new SafeAsyncCommand(SelectCityAsync);

        /// <summary>
        /// The navigation items follow one pattern: report the event name, then call NavigateTo
        /// with the page type.
        /// </summary>
        public IMvxAsyncCommand ContactsCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_Contacts");
            await NavigateTo(typeof(ContactsViewModel));
        });

        /// <summary>
        /// Any exception from opening the dialer, for example on a device that cannot place calls,
        /// is discarded so the command does not fail.
        /// </summary>
        public IMvxCommand HotlineCmd => new MvxCommand(() =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_HotLine");
            try
            {
                PhoneDialer.Open("+70000000000");
            }
            catch
            {

            }
        });
        /// <summary>
        /// Opens a fixed external link through the platform-specific IPlatformAction rather than
        /// through the Xamarin.Essentials Browser.
        /// </summary>
        public IMvxCommand TelegramCmd => new MvxCommand(() =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_Telegram");
            Mvx.IoCProvider.Resolve<IPlatformAction>().OpenUrl("http://telegram.me/example_dealers");
        });

        public IMvxCommand VkCmd => new MvxCommand(() =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_VK");
            Mvx.IoCProvider.Resolve<IPlatformAction>().OpenUrl("https://vk.com/example_page");
        });

        public IMvxAsyncCommand SpecialOffersCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_Promo");
            await NavigateTo(typeof(SpecialOffersViewModel));
        });

        public IMvxAsyncCommand SearchApartmentCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_SearchFlat");
            await NavigateTo(typeof(SearchApartmentViewModel));
        });

        public IMvxAsyncCommand LCNearCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_ShowResidentialNear");
            await NavigateTo(typeof(LCNearViewModel));
        });

        public IMvxAsyncCommand DevelopersCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_Developer");
            await NavigateTo(typeof(DevelopersViewModel));
        });

        public IMvxAsyncCommand InteractionCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_Interaction");
            await NavigateTo(typeof(InteractionListViewModel));
        });

        public IMvxAsyncCommand VideoLessonsCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_VideoLessons");
            await NavigateTo(typeof(VideoLessonsViewModel));
        });

        public IMvxAsyncCommand TrainStoryCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_ShowStories_info");
            // These flags tell the onboarding page to show the tutorial, include stories already
            // viewed, and close once the stories have been shown.
            await this.NavigateTo<OnBoardingViewModel, OnBoardingNavigationArgs>(
                new OnBoardingNavigationArgs()
                {
                    ShowTutorial = true,
                    CloseAfterShow = true,
                    ShowViewed = true,
                });
        });
        public IMvxAsyncCommand IdeaCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_HaveIdea");
            await NavigateTo(typeof(IdeaViewModel));
        });

        /// <summary>
        /// Unlike the other items, this one reports no analytics event itself; it fires the rating
        /// trigger with the source "button" and true.
        /// </summary>
        public IMvxCommand RateCmd => new MvxCommand(() =>
        {
            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("button", true);
        });
        public IMvxAsyncCommand AboutCmd => new MvxAsyncCommand(async () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_About");
            await NavigateTo(typeof(AboutViewModel));
        });

        /// <summary>
        /// Reads the stored city before subscribing, so SelectedCityName has a value before any
        /// message arrives.
        /// </summary>
        public SideMenuViewModel()
        {
            _selectedCity = AppSettings.CityObject;
            DoSubscribe();
        }

        public override void DoSubscribe()
        {
            base.DoSubscribe();

            _subCityChangedMessage = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CityChangedMessage>(OnMessage);
        }

        /// <summary>
        /// SelectedCityName is computed from _selectedCity, so its change must be raised by hand
        /// for bindings to refresh.
        /// </summary>
        private void OnMessage(CityChangedMessage msg)
        {
            _selectedCity = msg.CityEntity;
            RaisePropertyChanged(() => this.SelectedCityName);
        }

        /// <summary>
        /// Removes this model's subscription before the base class undoes its own.
        /// </summary>
        public override void DoUnsubscribe()
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            messenger.Unsubscribe<CityChangedMessage>(_subCityChangedMessage);

            base.DoUnsubscribe();
        }

        /// <summary>
        /// Passes the current city to the picker and waits for the returned list; only the first
        /// item's entity is used.
        /// </summary>
        private async Task SelectCityAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_more_SelectCity");
            var cities = await NavigationService.Navigate<SelectCityViewModel, CityEntity, List<CityItemViewModel>>(_selectedCity);
            // Cancelling the picker gives a null list, and no city is then taken.
            var cityEntity = cities?.FirstOrDefault()?.Entity;
            if (cityEntity == null)
                return;
            // Published to all listeners, this one included, so they update their selection.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CityChangedMessage(this, cityEntity));
        }
    }
}
