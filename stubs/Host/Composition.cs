// The start: Android's part of composing DorraVex, done for a console. It registers, in the order of
// Droid's Setup.InitializeFirstChance, the same core classes Setup registers, console stand-ins for
// the Droid platform services, and the AppSettings values Setup sets; then it creates App and
// initialises it. The tests call it as the program does.
using System.IO;
using Acr.UserDialogs;
using DorraVex.Core;
using DorraVex.Core.Data.Managers.Building;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Data.Managers.Cities;
using DorraVex.Core.Data.Managers.Contacts;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Data.Managers.LifeComplexes;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Data.Managers.MortgageCalculator;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Data.Managers.Regions;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Managers.Statuses;
using DorraVex.Core.Data.Managers.Updates;
using DorraVex.Core.Data.Managers.Users;
using DorraVex.Core.Data.Services.Building;
using DorraVex.Core.Data.Services.Login;
using DorraVex.Core.Data.Services.Rest;
using DorraVex.Core.Data.Services.Rest.Cabinet;
using DorraVex.Core.Data.Services.Rest.Cities;
using DorraVex.Core.Data.Services.Rest.Contacts;
using DorraVex.Core.Data.Services.Rest.Developers;
using DorraVex.Core.Data.Services.Rest.Interaction;
using DorraVex.Core.Data.Services.Rest.LifeComplexes;
using DorraVex.Core.Data.Services.Rest.MortgageCalculator;
using DorraVex.Core.Data.Services.Rest.Push;
using DorraVex.Core.Data.Services.Rest.Regions;
using DorraVex.Core.Data.Services.Rest.Statuses;
using DorraVex.Core.Data.Services.Rest.Updates;
using DorraVex.Core.Data.Services.Rest.Users;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.Services;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.Services.Toast;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Plugin.Media;
using Xamarin.Essentials;

namespace DorraVex.Host
{
    public static class Composition
    {
        /// <summary>
        /// A fresh container with the navigation service on the given presenter, dialogs and media
        /// on the given console, Setup's registrations, and App initialised; a console presenter
        /// follows the tab messages. The app start is not yet navigated to.
        /// </summary>
        public static App Compose(IMvxViewPresenter presenter, TextReader input, TextWriter output)
        {
            Mvx.IoCProvider = new MvxIoCProvider();
            var app = new App();
            Mvx.IoCProvider.RegisterSingleton<IMvxApplication>(app);
            Mvx.IoCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(app, presenter));
            // Here Acr.UserDialogs' static Instance is replaced by a console implementation,
            // instead of the Android setup that initialises it with the current activity. The
            // IUserDialogs factory registered in InitializeFirstChance returns whatever Instance
            // holds when it is first resolved.
            UserDialogs.Instance = new ConsoleUserDialogs(input, output);
            // On a device, Plugin.Media's CrossMedia.Current gives the platform implementation;
            // here it is replaced by a console one that uses the same input and output as the
            // dialogs.
            CrossMedia.Current = new ConsoleMedia(input, output);

            InitializeFirstChance(input, output);

            app.Initialize();
            (presenter as ConsolePresenter)?.FollowTabNavigation(Mvx.IoCProvider.Resolve<IMvxMessenger>());
            return app;
        }

        private static void InitializeFirstChance(TextReader input, TextWriter output)
        {
            Mvx.IoCProvider.RegisterSingleton<IUserInformation>(() => new UserInformation());
            Mvx.IoCProvider.RegisterSingleton<IAnalyticsService>(new ConsoleAnalyticsService());
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);
            Mvx.IoCProvider.RegisterSingleton<IPreferencesProvider>(new PreferencesProvider());

            Mvx.IoCProvider.RegisterSingleton<ILoginService>(new LoginService());
            Mvx.IoCProvider.RegisterSingleton<ILoginManager>(new LoginManager(Mvx.IoCProvider.Resolve<ILoginService>()));

            Mvx.IoCProvider.RegisterSingleton<ICitiesService>(new CitiesService());
            Mvx.IoCProvider.RegisterSingleton<ICitiesManager>(new CitiesManager(Mvx.IoCProvider.Resolve<ICitiesService>()));

            Mvx.IoCProvider.RegisterSingleton<ILifeComplexesService>(new LifeComplexService());
            Mvx.IoCProvider.RegisterSingleton<ILifeComplexesManager>(new LifeComplexesManager(Mvx.IoCProvider.Resolve<ILifeComplexesService>()));

            Mvx.IoCProvider.RegisterSingleton<IUsersService>(new UsersService());
            Mvx.IoCProvider.RegisterSingleton<IUsersManager>(new UsersManager(Mvx.IoCProvider.Resolve<IUsersService>()));

            Mvx.IoCProvider.RegisterSingleton<IRegionsService>(new RegionsService());
            Mvx.IoCProvider.RegisterSingleton<IRegionsManager>(new RegionsManager(Mvx.IoCProvider.Resolve<IRegionsService>()));

            Mvx.IoCProvider.RegisterSingleton<IDevelopersService>(new DevelopersService());
            Mvx.IoCProvider.RegisterSingleton<IDevelopersManager>(new DevelopersManager(Mvx.IoCProvider.Resolve<IDevelopersService>()));

            Mvx.IoCProvider.RegisterSingleton<IBuildingsService>(new BuildingsService());
            Mvx.IoCProvider.RegisterSingleton<IBuildingManager>(new BuildingManager(Mvx.IoCProvider.Resolve<IBuildingsService>()));

            Mvx.IoCProvider.RegisterSingleton<IMetroService>(new MetroService());
            Mvx.IoCProvider.RegisterSingleton<IMetroManager>(new MetroManager(Mvx.IoCProvider.Resolve<IMetroService>()));

            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(() => new MvxMessengerHub());

            Mvx.IoCProvider.RegisterSingleton<ISearchObjectsService>(() => new SearchObjectsService());
            Mvx.IoCProvider.RegisterSingleton<ISearchObjectsManager>(() => new SearchObjectsManager(Mvx.IoCProvider.Resolve<ISearchObjectsService>()));

            Mvx.IoCProvider.RegisterSingleton<IInteractionService>(new InteractionService());
            Mvx.IoCProvider.RegisterSingleton<IInteractionManager>(new InteractionManager(Mvx.IoCProvider.Resolve<IInteractionService>()));

            Mvx.IoCProvider.RegisterSingleton<IMortgageCalculatorService>(new MortgageCalculatorService());
            Mvx.IoCProvider.RegisterSingleton<IMortgageCalculatorManager>(new MortgageCalculatorManager(Mvx.IoCProvider.Resolve<IMortgageCalculatorService>()));

            Mvx.IoCProvider.RegisterSingleton<IContactsService>(new ContactsService());
            Mvx.IoCProvider.RegisterSingleton<IContactsManager>(new ContactsManager(Mvx.IoCProvider.Resolve<IContactsService>()));

            Mvx.IoCProvider.RegisterSingleton<ICabinetService>(new CabinetService());
            Mvx.IoCProvider.RegisterSingleton<ICabinetManager>(new CabinetManager(Mvx.IoCProvider.Resolve<ICabinetService>()));

            Mvx.IoCProvider.RegisterSingleton<IStatusesService>(new StatusesService());
            Mvx.IoCProvider.RegisterSingleton<IStatusesManager>(new StatusesManager(Mvx.IoCProvider.Resolve<IStatusesService>()));

            Mvx.IoCProvider.RegisterSingleton<IPlatformAction>(() => new ConsolePlatformAction(output));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMortgageRequestManager, MortgageRequestManager>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPushRegistrationService, PushRegistrationService>();

            Mvx.IoCProvider.RegisterSingleton<IUpdateService>(new UpdateService());
            Mvx.IoCProvider.RegisterSingleton<IUpdateManager>(new UpdateManager(Mvx.IoCProvider.Resolve<IUpdateService>()));

            Mvx.IoCProvider.RegisterSingleton<INewAppService>(new NewAppService());

            Mvx.IoCProvider.RegisterSingleton<IBottomSheetService>(new ConsoleBottomSheetService(input, output));

            Mvx.IoCProvider.RegisterSingleton<IChangeIconService>(new ConsoleChangeIconService(output));

            Mvx.IoCProvider.RegisterSingleton<IRequestReviewService>(new ConsoleRequestReviewService(output));

            Mvx.IoCProvider.RegisterSingleton<IToastService>(new ConsoleToastService(output));

            // Setup's values, from this machine instead of the phone.
            AppSettings.UserAgent = DeviceInfo.Platform + " " + DeviceInfo.Version + " " + DeviceInfo.Model + " " + AppInfo.PackageName + " " + AppInfo.Version;
            AppSettings.ApplicationType = "ANDROID";
            AppSettings.UniqueDeviceId = DeviceInfo.Name;
        }
    }
}
