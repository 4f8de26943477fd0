/*
 * Hosts the app's bottom navigation and loads the signed-in user's profile. Each tab's page model
 * is created the first time its tab is selected and is shown again from cache after that, while a
 * separate command navigates to all five pages at once. Profile data comes either from the
 * parameter given to Prepare or, in Initialize, from the users and cities managers fetched
 * together. Both paths copy the profile into AppSettings, and a successful fetch then publishes a
 * UserDataRefreshedMessage.
 */
namespace DorraVex.Core.ViewModels
{
    // ReSharper disable once InconsistentNaming
    using DorraVex.Core.Commands;
    using DorraVex.Core.Data.Entity;
    using DorraVex.Core.Data.Managers.Cities;
    using DorraVex.Core.Data.Managers.Users;
    using DorraVex.Core.Extensions;
    using DorraVex.Core.Helpers;
    using DorraVex.Core.Interceptors;
    using DorraVex.Core.ViewModels.Abstractions;
    using DorraVex.Core.ViewModels.Cabinet;
    using DorraVex.Core.ViewModels.MortgageSection;
    using DorraVex.Core.ViewModels.NavigationArgs;
    using DorraVex.Core.Resources;
    using Xamarin.Essentials;
    using System.Threading.Tasks;
    using System.Linq;
    using DorraVex.Core.ViewModels.Messages;
    using Microsoft.AppCenter.Crashes;
    using System;
    using System.Collections.Generic;
    using DorraVex.Core.ViewModels.SearchBuildings;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross;
    using MvvmCross.Commands;

    public class MainViewModel : BasePageModel<SearchBuildingsNavigationArgs>
    {
        private readonly IUsersManager usersManager;

        private readonly ICitiesManager citiesManager;
        private readonly IUserInformation userInformation;
        private readonly IMvxMessenger mvxMessenger;
        private bool _needsToLoadData = false;

        private SearchBuildingsNavigationArgs navigationArgs;

        /// <summary>
        /// Keys match the tab ids passed to BottomNavigationItemSelectedCommand; each Lazy wraps an
        /// IoC construction, so no page model exists until its tab is first chosen.
        /// </summary>
        public Dictionary<string, Lazy<BasePageModel>> Tabs { get; private set; }

        /// <summary>
        /// Scans Tabs for the key equal to tabId. A tab seen before is shown again through
        /// ViewFromCache, and a new one is constructed by reading Value and then navigated to. An
        /// id that is not in Tabs matches nothing, and the method returns without effect.
        /// </summary>
        private async Task BottomNavigationItemSelected(string tabId)
        {
            foreach (KeyValuePair<string, Lazy<BasePageModel>> kvp in Tabs)
            {
                if (tabId == kvp.Key)
                {
                    if (kvp.Value.IsValueCreated)
                    {
                        kvp.Value.Value.ViewFromCache();
                    }
                    else
                    {
                        // Reading Value here runs the IoC factory, so IsValueCreated is true the
                        // next time this tab is selected.
                        NavigationService.Navigate(kvp.Value.Value);
                    }
                    return;
                }
            }
        }

        public IMvxCommand<string> BottomNavigationItemSelectedCommand { get; private set; }

        public MainViewModel(IUsersManager usersManager,
            ICitiesManager citiesManager,
            IUserInformation userInformation,
            IMvxMessenger mvxMessenger)
        {
            this.usersManager = usersManager;
            this.citiesManager = citiesManager;
            this.userInformation = userInformation;
            this.mvxMessenger = mvxMessenger;
            Connectivity.ConnectivityChanged += OnConnectivityChanged;

            BottomNavigationItemSelectedCommand = new MvxAsyncCommand<string>(BottomNavigationItemSelected);

            Tabs = new Dictionary<string, Lazy<BasePageModel>>
            {
                { "tab_search", new Lazy<BasePageModel>(()=> Mvx.IoCProvider.IoCConstruct<SearchBuildingsViewModel>()) },
                { "tab_basket", new Lazy<BasePageModel>(()=> Mvx.IoCProvider.IoCConstruct<BasketViewModel>()) },
                { "tab_mortgage", new Lazy<BasePageModel>(()=> Mvx.IoCProvider.IoCConstruct<MortgageMainViewModel>()) },
                { "tab_cabinet", new Lazy<BasePageModel>(()=> Mvx.IoCProvider.IoCConstruct<CabinetMainViewModel>()) },
                { "tab_more", new Lazy<BasePageModel>(()=> Mvx.IoCProvider.IoCConstruct<SideMenuViewModel>()) },
            };

            ShowInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels);
        }

        public IMvxAsyncCommand ShowInitialViewModelsCommand { get; private set; }

        private async Task ShowInitialViewModels()
        {
            // All five navigations start before any is awaited, so they run together, and the
            // command completes only when every one has finished; they go through
            // NavigationService by type, not through the Lazy entries in Tabs.
            await Task.WhenAll(NavigationService.Navigate<SearchBuildingsViewModel>(),
                               NavigationService.Navigate<BasketViewModel>(),
                               NavigationService.Navigate<MortgageMainViewModel>(),
                               NavigationService.Navigate<CabinetMainViewModel>(),
                               NavigationService.Navigate<SideMenuViewModel>());
        }

        /// <summary>
        /// A null parameter or a null UserInfoEntity throws at the first member access, before any
        /// setting is written; the exception is reported to App Center Crashes with the parameter
        /// text and is not rethrown. Name is built as last name, a space, then first name.
        /// </summary>
        public override void Prepare(SearchBuildingsNavigationArgs parameter)
        {
            try
            {
                navigationArgs = parameter;

                AppSettings.Email = parameter.UserInfoEntity.Email;
                AppSettings.Phone = parameter.UserInfoEntity.Phone;
                AppSettings.Name = $"{parameter.UserInfoEntity.LastName} {parameter.UserInfoEntity.FirstName}";
                AppSettings.IsTester = parameter.UserInfoEntity.IsTester;
                AppSettings.AgencyName = parameter.UserInfoEntity.AgencyName;
                AppSettings.AgencyLogo = parameter.UserInfoEntity.AgencyLogoUrl;
                AppSettings.UserType = parameter.UserInfoEntity.UserType;
                _needsToLoadData = false;
            }
            catch (NullReferenceException ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "method", "MainViewModel.Prepare" }, { "parameter", parameter?.ToString() } });
            }
        }

        public override void Prepare()
        {
            _needsToLoadData = true;
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            e.NetworkAccess.HasConnection();
        }

        public async override Task Initialize()
        {
            await LoadDataAsync();
        }

        /// <summary>
        /// Runs from Initialize, which MvvmCross calls after Prepare, so on success the values
        /// fetched here replace those copied from the parameter. Without a connection it shows an
        /// alert but still tries the fetch.
        /// </summary>
        public async override Task LoadDataAsync()
        {
            base.Prepare();

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
            }

            Task<UserInfoEntity> getUserInfoTask = null;
            Task<IReadOnlyList<CityEntity>> getCitiesTask = null;


            // Both requests start before either is awaited, so they run in parallel. The tasks are
            // held in outer variables so their results can be read after the interceptor returns,
            // and a false result skips every update below.
            var result = await ExceptionInterceptor.Intercept(async () =>
            {
                getUserInfoTask = usersManager.GetUserInfoAsync();

                getCitiesTask = citiesManager.GetCitiesAsync();

                await Task.WhenAll(getUserInfoTask, getCitiesTask);
            });

            if (result)
            {
                try
                {
                    // The city is chosen by an exact name match with the user's city, or is the
                    // first city in the list when the user has no city name. A user city that is
                    // missing from the list gives a null cityEntity, and an empty name with cities
                    // A and B gives A.
                    string cityName = getUserInfoTask?.Result?.City;
                    CityEntity cityEntity = !string.IsNullOrEmpty(cityName)
                        ? getCitiesTask?.Result?.FirstOrDefault(entity => entity.Name == cityName)
                        : getCitiesTask?.Result?.FirstOrDefault();

                    var navigationArgs = new SearchBuildingsNavigationArgs()
                    {
                        UserInfoEntity = getUserInfoTask.Result,
                        CityEntity = cityEntity
                    };

                    AppSettings.Email = getUserInfoTask?.Result?.Email;
                    AppSettings.Phone = getUserInfoTask?.Result?.Phone;
                    AppSettings.Name = $"{getUserInfoTask?.Result?.LastName} {getUserInfoTask?.Result?.FirstName}";
                    AppSettings.IsTester = getUserInfoTask.Result.IsTester;
                    AppSettings.AgencyName = getUserInfoTask?.Result.AgencyName;
                    AppSettings.AgencyLogo = getUserInfoTask?.Result.AgencyLogoUrl;
                    AppSettings.UserType = (int)getUserInfoTask?.Result?.UserType;
                    // Published only after every setting is written, so subscribers reading
                    // AppSettings see the new values; if a NullReferenceException cuts the block
                    // short, it is reported and no message is sent.
                    mvxMessenger.Publish(new UserDataRefreshedMessage(this));
                }
                catch (NullReferenceException ex)
                {
                    Crashes.TrackError(ex);
                }
            }
        }
    }
}
