/*
 * Runs the start-up screen. When the view appears it records launch statistics and waits four
 * seconds on a background task. For a user with a non-empty cached token it then refreshes the app
 * icon and the onboarding state, and for every user it offers a store update and an optional
 * new-app banner. It then routes to one screen: the quick tour on first launch, login without a
 * token, and otherwise onboarding, update info or the main screen. Values are kept in
 * Xamarin.Essentials Preferences, and _hasAdvStories carries the onboarding result from
 * CheckOnBoardings to the routing step.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Data.Managers.Updates;
using DorraVex.Core.Data.Services.Rest;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Resources;
using DorraVex.Core.Services;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Onboardings;
using DorraVex.Core.ViewModels.QuickTour;
using Xamarin.Essentials;
using System;
using MvvmCross;
using System.Linq;

namespace DorraVex.Core.ViewModels
{
    public class SplashViewModel : BasePageModel
    {
        /// <summary>
        /// Used both for the store-update prompt and for fetching the icon id and update-info
        /// details.
        /// </summary>
        private IUpdateManager _updateManager;
        private readonly INewAppService _newAppService;
        /// <summary>
        /// Written only by CheckOnBoardings, which runs only when a token exists, so without a
        /// token it stays false.
        /// </summary>
        private bool _hasAdvStories = false;

        public SplashViewModel(IUpdateManager updateManager, INewAppService newAppService)
        {
            _updateManager = updateManager;
            _newAppService = newAppService;
        }

        public override void ViewAppeared()
        {
            // All three values are read before the background task starts, so the task works on a
            // snapshot taken when the view appeared.
            bool isFirstLaunch = Preferences.Get("IsFirstLaunchKey", true);
            var token = Preferences.Get("TokenCacheKey", string.Empty);
            // True whenever the stored last-started version differs from the running version,
            // including when nothing is stored yet.
            var updated = Preferences.Get("LastStartedVesrion", string.Empty) != AppInfo.VersionString;
            UpdateLaunchesRecord();

            Task.Run(async () =>
            {
                // Everything after this delay runs off the calling thread, so the splash stays
                // visible for at least four seconds while base.ViewAppeared returns at once.
                await Task.Delay(4000);

                if (token.IsNotNullNorEmpty())
                {
                    // CheckIcon is started without being awaited, while CheckOnBoardings is
                    // awaited so that _hasAdvStories is set before the routing below reads it.
                    CheckIcon(token);
                    await CheckOnBoardings();
                }
                // Started without awaiting, so any update prompt may appear while the code below
                // goes on to navigate.
                CheckUpdates();
                // Any failure while fetching or showing the new-app banner is swallowed, so
                // start-up still reaches one of the routes below.
                try
                {
                    var appInfo = await _newAppService.GetNewAppInfo();
                    if (appInfo?.ShowBanner == true)
                    {
                        await NavigationService.Navigate<NewAppViewModel, NewAppDto>(appInfo);
                    }
                }
                catch { }
                // First launch wins over every other check: the quick tour is shown even when a
                // token is cached.
                if (isFirstLaunch)
                {
                    await NavigateTo<QuickTourViewModel>();
                    return;
                }
               
                if (string.IsNullOrEmpty(token))
                {
                    await NavigateTo<Login.LoginViewModel>();
                    return;
                }
                else
                {
                    // With a token, onboarding takes priority and is told via NavigateToUpdateInfo
                    // whether the version changed; update info comes next, and the main screen is
                    // the fallback.
                    if (_hasAdvStories)
                    {
                        await NavigateTo<OnBoardingViewModel, OnBoardingNavigationArgs>(new OnBoardingNavigationArgs { ShowTutorial = false, NavigateToUpdateInfo = updated });
                    }
                    else if (updated)
                    {
                        await ShowUpdateInfo();
                    }
                    else
                    {
                        await NavigateTo<MainViewModel>();
                    }

                }
            });

            base.ViewAppeared();
        }

        private async Task CheckUpdates()
        {
            var update = await _updateManager.CheckUpdates();
            if (update == null)
                return;
            // An unparsable version string, such as one with letters, ends the check silently.
            if (!Version.TryParse(update.Version, out Version versionFromString))
                return;
            // For example, running 1.2.0 against a remote "1.3" compares minor 2 < 3, so the
            // prompt is shown; an equal or newer local version returns here.
            if (AppInfo.Version.CompareTo(versionFromString) >= 0)
                return;
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_UpdateApp");
            // When ConfirmAsync returns false, the btn_Yes event is reported and the app store is
            // opened; any other result reports btn_No.
            if (!await Dialog.ConfirmAsync("Появилась новая версия!\nОбновить приложение ? ", null, "Нет", "Да",
               null))
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_UpdateApp_btn_Yes");
                await Task.Run(() =>
               {
                   Mvx.IoCProvider.Resolve<IPlatformAction>().OpenAppStore();
               });
            }
            else
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("msg_UpdateApp_btn_No");
            }
        }

        private async Task CheckOnBoardings()
        {
            try
            {
                var res = await Mvx.IoCProvider.Resolve<IInteractionManager>().GetOnBoardingCategories(false);
                // Any error while loading the categories resets the flag to false instead of
                // failing start-up.
                _hasAdvStories = res.Any(cat => cat.Id == 2);
            }
            catch (Exception)
            {
                _hasAdvStories = false;
            }
            
        }

        private async Task ShowUpdateInfo()
        {
            await ExceptionInterceptor.Intercept(
                async () =>
                {
                    // Without a network connection the user is alerted and sent to the main
                    // screen, so the splash never stays stuck on this branch.
                    if (!Connectivity.NetworkAccess.HasConnection())
                    {
                        await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                        await NavigateTo<MainViewModel>();
                        return;
                    }

                    var updateInfo = await _updateManager.CheckUpdates();

                    // Update details are shown only when the server's version string exactly
                    // matches the running version; any other result, including null, falls through
                    // to the main screen.
                    if (updateInfo.IsNotNull() && updateInfo.Version == AppInfo.VersionString)
                    {
                        await NavigateTo<UpdateInfoViewModel, UpdateInfoNavigationArgs>(new UpdateInfoNavigationArgs
                        {
                            UpdateInfo = updateInfo
                        });
                        return;
                    }

                    await NavigateTo<MainViewModel>();

                });
        }

        private async Task CheckIcon(string token)
        {
            if (token.IsNullOrEmpty())
            {
                return;
            }
            var iconId = await _updateManager.GetCurrentIconId();
            var lastIconId = Preferences.Get("IconIdKey", 0);
            // The stored id defaults to 0. A server id of 3 with nothing stored switches the icon
            // and saves 3, 0 changes nothing, and a negative id is always ignored.
            if (iconId != lastIconId && iconId >= 0)
            {
                Mvx.IoCProvider.Resolve<IChangeIconService>().ChangeIcon(iconId);
                Preferences.Set("IconIdKey", iconId);
            }
        }
        /// <summary>
        /// Keeps the install-date and launch-count preferences behind the app's launch statistics.
        /// </summary>
        private void UpdateLaunchesRecord()
        {
            // Both install dates are written only while no date is stored, so later launches keep
            // the first value.
            if (Preferences.Get("InstallationDateKey", DateTime.MinValue) == DateTime.MinValue)
            {
                Preferences.Set("InstallationDateKey", DateTime.Now);
                Preferences.Set("InstallationDateConstansKey", DateTime.Now);
            }
            // The counter goes up once per appearance of this view, so the first counted launch
            // stores 1.
            var lauchCount = Preferences.Get("LaunchCountKey", 0);
            lauchCount += 1;
            Preferences.Set("LaunchCountKey", lauchCount);

        }
    }


}
