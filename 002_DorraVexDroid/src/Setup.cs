/*
 * Starts the MvvmCross Android application. It supplies the core App, fills the IoC container with
 * the app's services during first-chance initialization, and sets the identity values that
 * AppSettings carries. Most data areas are registered as a service and a manager pair, where the
 * manager is built on the service just resolved from the container. Some registrations create
 * their object right away. Others pass a factory or use lazy construction, so the object is built
 * only when something first resolves it. Custom binding targets and a tab-aware view presenter are
 * added afterwards so that views can bind to them.
 */
using System;
using Android.Content;
using Android.Provider;
using Android.Widget;
using DorraVex.Core;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Data.Managers.Cities;
using DorraVex.Core.Data.Managers.Contacts;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Managers.LifeComplexes;
using DorraVex.Core.Data.Managers.Building;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Data.Managers.MortgageCalculator;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Data.Managers.Regions;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Managers.Statuses;
using DorraVex.Core.Data.Managers.Updates;
using DorraVex.Core.Data.Managers.Users;
using DorraVex.Core.Data.Services.Rest.Push;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.Services;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.Services.Toast;
using DorraVex.Droid.Bindings;
using DorraVex.Droid.Services;
using Google.Android.Material.BottomNavigation;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.Messenger;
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
using DorraVex.Core.Data.Services.Rest.Regions;
using DorraVex.Core.Data.Services.Rest.Statuses;
using DorraVex.Core.Data.Services.Rest.Updates;
using DorraVex.Core.Data.Services.Rest.Users;
using DorraVex.Droid.Navigation;
using DorraVex.Droid.Platform.Services;
using Xamarin.Essentials;
using IRequestReviewService = DorraVex.Core.Services.RatingService.IRequestReviewService;

namespace DorraVex.Droid
{
    /// <summary>
    /// MvvmCross calls these overrides itself during startup, so none of them are called from app
    /// code.
    /// </summary>
    public class Setup : MvxAndroidSetup
    {
        /// <summary>
        /// The returned App is the core application object that MvvmCross starts once setup
        /// completes.
        /// </summary>
        protected override MvvmCross.ViewModels.IMvxApplication CreateApp()
        {
            return new App();
        }

        protected override void InitializeFirstChance()
        {
            // The base registrations run before the app's own, so any of them can be resolved
            // below.
            base.InitializeFirstChance();
            // The lambda overload defers construction until the first resolve, while the instance
            // overloads below build their object at this point.
            Mvx.IoCProvider.RegisterSingleton<IUserInformation>(() => new UserInformation());
            Mvx.IoCProvider.RegisterSingleton<IAnalyticsService>(new AnalyticsService());
            // UserDialogs.Instance is read only when IUserDialogs is first resolved, not during
            // setup.
            Mvx.IoCProvider.RegisterSingleton<Acr.UserDialogs.IUserDialogs>(() => Acr.UserDialogs.UserDialogs.Instance);
            Mvx.IoCProvider.RegisterSingleton<IPreferencesProvider>(new PreferencesProvider());
            
            Mvx.IoCProvider.RegisterSingleton<ILoginService>(new LoginService());
            // Resolve succeeds only because the service was registered on the line above. Each
            // eager manager registration below depends on the same ordering, and moving a manager
            // above its service breaks the resolve.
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

            // The messenger hub is created lazily and then shared by every subscriber and
            // publisher.
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(() => new MvxMessengerHub());

            Mvx.IoCProvider.RegisterSingleton<ISearchObjectsService>(() => new SearchObjectsService());
            // The factory resolves the service only when the manager is first requested, so unlike
            // the eager pairs this one does not depend on line order.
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
            
            Mvx.IoCProvider.RegisterSingleton<IPlatformAction>(() => new PlatformActionService());
            // MortgageRequestManager is built by constructor injection on first resolve, so every
            // dependency of its constructor must be registered by then.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMortgageRequestManager, MortgageRequestManager>();
            
            // Built on first resolve, when sign-in registers the device for pushes.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPushRegistrationService, PushRegistrationService>();

            Mvx.IoCProvider.RegisterSingleton<IUpdateService>(new UpdateService());
            // This follows the same eager pattern as the other pairs, with the update service
            // registered first.
            Mvx.IoCProvider.RegisterSingleton<IUpdateManager>(new UpdateManager(Mvx.IoCProvider.Resolve<IUpdateService>()));
            
            Mvx.IoCProvider.RegisterSingleton<INewAppService>(new NewAppService());
            
            Mvx.IoCProvider.RegisterSingleton<IBottomSheetService>(new BottomSheetService());
            
            Mvx.IoCProvider.RegisterSingleton<IChangeIconService>(new ChangeIconService());

            Mvx.IoCProvider.RegisterSingleton<IRequestReviewService>(new RequestReviewService());
            
            // ToastServce is the concrete class name as spelled in the code.
            Mvx.IoCProvider.RegisterSingleton<IToastService>(new ToastServce());

            // The user agent is five values joined by single spaces, in this order: platform, OS
            // version, device model, package name and app version.
            AppSettings.UserAgent = DeviceInfo.Platform + " " + DeviceInfo.Version + " " + DeviceInfo.Model + " " + AppInfo.PackageName + " " + AppInfo.Version;
            // The application type is a fixed tag that identifies this Android build.
            AppSettings.ApplicationType = "ANDROID";
            // The device id is the Android ID from Settings.Secure, read through the application
            // context's content resolver.
            AppSettings.UniqueDeviceId =
                Settings.Secure.GetString(ApplicationContext.ContentResolver, Settings.Secure.AndroidId);

        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The custom factories are added after the base ones, so they join the default
            // MvvmCross target bindings.
            base.FillTargetFactories(registry);

            // The quoted names are the target property names that layout bind expressions use.
            // Here, ImageViewAsyncUrl on an ImageView is handled by
            // ImageViewAsyncUrlTargetBinding.
            registry.RegisterCustomBindingFactory<ImageView>(
                "ImageViewAsyncUrl",
                view => new ImageViewAsyncUrlTargetBinding(view));
        
            // FontFamily is registered for TextView, so it also applies to TextView subclasses.
            registry.RegisterCustomBindingFactory<TextView>(
                "FontFamily",
                view => new FontTargetBinding(view));
            
            // This lets a bottom navigation view bind its item selection to a command through
            // TabbarNavigationItemSelectedBinding.
            registry.RegisterCustomBindingFactory<BottomNavigationView>(
                "BottomNavigationItemSelectedCommand",
                view => new TabbarNavigationItemSelectedBinding(view));
        }
        
        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // The presenter gets the assemblies that MvvmCross searches for view types.
            return new TabViewPresenter(AndroidViewAssemblies);
        }
    }
}
