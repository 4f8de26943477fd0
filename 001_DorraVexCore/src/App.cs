/*
 * Bootstraps the MvvmCross core. It registers the service classes, loads portable configuration
 * and sets the splash view model as the start screen. It builds a localization service set to the
 * device UI culture and registers it, and view models are found through a custom locator.
 */
using System.Globalization;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using PCLAppConfig;
using PCLAppConfig.FileSystemStream;
using DorraVex.Core.Navigation;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Locale;
using DorraVex.Core.ViewModels;

namespace DorraVex.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Each creatable class whose name ends in "Service" is registered under its
            // interfaces, built on first resolve and reused afterward.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            ConfigurationManager.Initialise(PortableStream.Current);

            RegisterAppStart<SplashViewModel>();

            var localizationService = new LocalizationService(typeof(AppResources), typeof(AppStrings));
            localizationService.SetCurrentUICulture(CultureInfo.CurrentUICulture);

            Mvx.IoCProvider.RegisterSingleton<ILocalizationService>(localizationService);
        }

        protected override IMvxViewModelLocator CreateDefaultViewModelLocator()
        {
	        return new BaseLocator();
        }
    }
}
