/*
 * Drives a page that shows the app version string, a tester-only test-server toggle and a list of
 * update entries. Initialize first restores the stored test-server flag, then derives
 * SelectedServerType from it, then loads the list. Setting SelectedServerType recomputes
 * IsTestServerOn. That setter persists the flag to AppSettings, reports an analytics event when
 * the stored value actually changes, and refreshes AppVersion. LoadData and ShowUpdateInfo both
 * check connectivity first and run their work inside ExceptionInterceptor.Intercept.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.Updates;
using DorraVex.Core.Data.Managers.Updates;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.ViewModels.Abstractions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Idea;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.QuickTour;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.Services.Analytics;
using MvvmCross;
using DorraVex.Core.Services.RatingService;

namespace DorraVex.Core.ViewModels.About
{
    public class AboutViewModel : BasePageModel
    {
        private IUpdateManager _updateManager;

        private bool _isTestServerOn;
        private int _selectedServerType;
        MvxObservableCollection<AboutItemViewModel> items;
        public AboutViewModel(IUpdateManager updateManager)
        {
            _updateManager = updateManager;
        }

        public override string Title => AppStrings.MenuAbout;
        /// <summary>
        /// Built on each read. With version "1.2" and build "34", the result is VersionString + "
        /// 1.2 (34) ", and a fixed suffix is added only while IsTestServerOn is true.
        /// </summary>
        public string AppVersion => AppStrings.VersionString + " " + AppInfo.VersionString + " ("
                                    + AppInfo.BuildString + ") " +
                                    (IsTestServerOn ? "Тестовый сервер" : string.Empty);

        public bool ShowTestServerSwitch => AppSettings.IsTester;
        public bool IsTestServerOn
        {
            get => _isTestServerOn;
            // The order matters. The old AppSettings value is compared before it is overwritten,
            // so the analytics event fires only on a real switch. AppVersion is then re-raised
            // because its text depends on this flag.
            private set
            {
                SetProperty(ref _isTestServerOn, value);

                if (AppSettings.IsTestServerEnabled != value)
                {
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_about_switch_TestMode", new Dictionary<string, string>()
                    {
                        { value ? "test_mode" : "production_mode" , "1" }
                    });
                }
                AppSettings.IsTestServerEnabled = value;
                RaisePropertyChanged(() => AppVersion);
            }
        }

        public int SelectedServerType
        {
            get => _selectedServerType;
            // For non-testers any selected value forces production. A stored test flag is
            // therefore reset to false and written back to AppSettings.
            set
            {
                SetProperty(ref _selectedServerType, value);
                if (AppSettings.IsTester)
                {
                    IsTestServerOn = value == (int)ServerType.Test;
                }
                else
                {
                    IsTestServerOn = false;
                }
            }
        }

        public MvxObservableCollection<AboutItemViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        /// <summary>
        /// Both command properties create a new command object on every read.
        /// </summary>
        public IMvxCommand ContactCommand => new MvxAsyncCommand(async () =>
        {
            await NavigateTo<IdeaViewModel>();
        });

        public IMvxCommand NavigateToUpdateInfoCommand =>
            new MvxAsyncCommand(ShowUpdateInfo);

        public override async Task Initialize()
        {
            await base.Initialize();

            IsTestServerOn = AppSettings.IsTestServerEnabled;
            // This runs after IsTestServerOn is restored and passes through the SelectedServerType
            // setter. For a non-tester whose stored flag was true, the flag ends up false.
            SelectedServerType = IsTestServerOn ? (int)ServerType.Test : (int)ServerType.Production;

            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                // The return only leaves the intercepted lambda, so the rating trigger and the
                // Loading reset below still run when offline.
                if (Connectivity.NetworkAccess.HasConnection() == false)
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var updates = await _updateManager.GetUpdatesList();
                // A null result becomes an empty list, so Items is replaced rather than left
                // pointing at the old collection.
                var viewModels = updates == null ? new List<AboutItemViewModel>() : updates;
                // Items is reassigned on the main thread because the collection is bound to the
                // view.
                InvokeOnMainThread(() =>
                {
                    Items = new MvxObservableCollection<AboutItemViewModel>(viewModels);
                });
            });
            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("open_about_page", false);
            Loading = false;
        }

        private async Task ShowUpdateInfo()
        {
            await ExceptionInterceptor.Intercept(async () =>
            {
                if (Connectivity.NetworkAccess.HasConnection() == false)
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }
                var appUpdateInfo = await _updateManager.CheckUpdates();
                // Navigation happens only when CheckUpdates returns an object. Otherwise the
                // command ends silently.
                if (appUpdateInfo.IsNotNull())
                {
                    await NavigateTo<UpdateInfoViewModel, UpdateInfoNavigationArgs>(new UpdateInfoNavigationArgs()
                    {
                        UpdateInfo = appUpdateInfo,
                        CloseAfterShow = true
                    });
                }
            });
        }
    }
}
