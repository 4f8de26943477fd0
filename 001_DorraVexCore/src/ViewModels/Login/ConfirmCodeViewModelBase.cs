/*
 * Shared base for the code-entry screens. Subclasses override ConfirmCodeAsync and
 * RetryToGetCodeAgainAsync. This class holds the entered code, submits it automatically once it
 * reaches CodeLength characters, and runs a countdown before a resend is allowed. The countdown
 * starts when the view is created; each one-second tick lowers _leftSeconds and refreshes
 * TimerSeconds until CanGetCodeAgain turns true. After a successful confirmation, subclasses call
 * RegistationPush and then NavigateToMainFlowAsync, which loads user info and cities together,
 * stores the chosen city, and routes to onboarding, update info or the main screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using MvvmCross;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Cities;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Data.Managers.Updates;
using DorraVex.Core.Data.Managers.Users;
using DorraVex.Core.Data.Services.Rest.Push;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Onboardings;
using DorraVex.Core.ViewModels.QuickTour;
using Xamarin.Essentials;
using AppStrings = DorraVex.Core.Resources.AppStrings;

namespace DorraVex.Core.ViewModels.Login
{
    public class ConfirmCodeViewModelBase : BasePageModel
    {
        /// <summary>
        /// Length of the resend cooldown in seconds. DisableGetCodeAgain resets _leftSeconds to
        /// this value each time it runs.
        /// </summary>
        private const int TotalTimerSeconds = 60;
        /// <summary>
        /// When the code reaches exactly this many characters, the Code setter runs
        /// ConfirmCodeCommand automatically.
        /// </summary>
        public const int CodeLength = 4;

        private readonly IUsersManager usersManager;
        private readonly ICitiesManager citiesManager;

        protected readonly IPushRegistrationService pushRegistrationService;

        private string code;
        private Timer _timer;
        private int _leftSeconds;
        private bool _canGetCodeAgain;
        private string _timerSeconds;
        private bool _isIncorrectCode;
        /// <summary>
        /// Set only by CheckOnBoardings. It is true when the onboarding categories include Id 1,
        /// which sends NavigateToMainFlowAsync to onboarding instead of the main screen.
        /// </summary>
        private bool _hasStories;

        public ConfirmCodeViewModelBase(
            IUsersManager usersManager,
            ICitiesManager citiesManager,
            IPushRegistrationService pushRegistrationService)
        {
            // The can-execute check reads CanConfirmCode, so the Code setter must call
            // RaiseCanExecuteChanged for the button to follow edits.
            ConfirmCodeCommand = new SafeAsyncCommand(ConfirmCodeAsync, () => CanConfirmCode);
            RetryToGetCodeAgainCommand = new SafeAsyncCommand(RetryToGetCodeAgainAsync);

            this.usersManager = usersManager;
            this.citiesManager = citiesManager;
            this.pushRegistrationService = pushRegistrationService;

            // The timer is created here but not started. It first starts in DisableGetCodeAgain,
            // called from ViewCreated.
            InitTimer();
        }

        public virtual string Description { get; }

        public ISafeAsyncCommand ConfirmCodeCommand { get; }

        public ISafeAsyncCommand RetryToGetCodeAgainCommand { get; }

        public string Code
        {
            get => code;
            set
            {
                // Order matters: the field is stored and the can-execute state refreshed before
                // the auto-execute, so the command sees the new code. Example: typing the fourth
                // digit of "1234" makes Length 4 and fires the command; a fifth character does not
                // fire it again.
                SetProperty(ref code, value);
                RaisePropertyChanged(nameof(CanConfirmCode));
                ConfirmCodeCommand.RaiseCanExecuteChanged();

                if (value.Length == CodeLength)
                {
                    ConfirmCodeCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Any non-whitespace code enables confirmation, even one shorter than CodeLength; the
        /// length only controls auto-submit.
        /// </summary>
        public bool CanConfirmCode => !string.IsNullOrWhiteSpace(code);

        public bool CanGetCodeAgain
        {
            get => _canGetCodeAgain;
            set => SetProperty(ref _canGetCodeAgain, value);
        }

        public string TimerSeconds
        {
            get => _timerSeconds;
            set => SetProperty(ref _timerSeconds, value);
        }

        public bool IsIncorrectCode
        {
            get => _isIncorrectCode;
            set
            {
                // IncorrectMessage is computed, so its change is raised only when SetProperty
                // reports that the flag actually changed.
                if (SetProperty(ref _isIncorrectCode, value))
                {
                    RaisePropertyChanged(nameof(IncorrectMessage));
                }
            }
        }

        public string IncorrectMessage
        {
            get
            {
                if (!IsIncorrectCode)
                {
                    return string.Empty;
                }

                return AppStrings.IncorrectCode;
            }
        }

        /// <summary>
        /// Registration runs on a thread-pool task that is not awaited, so navigation does not wait
        /// for it. Any exception is caught inside the task and dropped.
        /// </summary>
        protected void RegistationPush()
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    await pushRegistrationService.RegisterDevice(AppSettings.PushToken);
                }
                catch (Exception)
                {
                }
            });
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            // The cooldown starts as soon as the view is created, so resend is unavailable for the
            // first TotalTimerSeconds.
            DisableGetCodeAgain();
        }

        public async Task NavigateToMainFlowAsync()
        {
            // Both requests start before either is awaited, so they run at the same time; after
            // WhenAll, reading .Result does not block.
            var getUserInfoTask = usersManager.GetUserInfoAsync();
            var getCitiesTask = citiesManager.GetCitiesAsync();

            await Task.WhenAll(getUserInfoTask, getCitiesTask);

            var cityName = getUserInfoTask.Result.City;
            // If the user has a city name, the city with that exact name is chosen, or null if
            // none matches. With an empty name, the first city in the list is taken. A null result
            // in either case falls back to the fixed city below.
            var defaultCity = !string.IsNullOrEmpty(cityName)
                                  ? getCitiesTask.Result
                                                 .FirstOrDefault(entity => entity.Name == cityName)
                                  : getCitiesTask.Result
                                                 .FirstOrDefault();

            // When no city resolves, a fixed fallback city is stored and also passed in the
            // navigation args below.
            var city = defaultCity ?? new CityEntity
            {
                Id = 1,
                Name = "Санкт-Петербург",
                Latitude = 59.93863,
                Longitude = 30.31413,
            };

            AppSettings.CityObject = city;

            var navigationArgs = new SearchBuildingsNavigationArgs
            {
                UserInfoEntity = getUserInfoTask.Result,
                CityEntity = city,
            };

            // CheckOnBoardings must run before _hasStories is read. When onboarding was already
            // shown, it leaves the flag unchanged.
            await CheckOnBoardings();

            if (_hasStories == false)
            {
                // The stored "LastStartedVesrion" preference is compared with the running version.
                // A mismatch, including the empty default on first run, routes through
                // ShowUpdateInfo.
                if (Preferences.Get("LastStartedVesrion", "") != AppInfo.VersionString)
                {
                    await ShowUpdateInfo(navigationArgs);
                }
                else
                {
                    await NavigateTo<MainViewModel, SearchBuildingsNavigationArgs>(navigationArgs);
                }
            }
            else
            {
                // The first-show flag is cleared before navigating, so later calls skip the
                // category request in CheckOnBoardings. The same version comparison goes into the
                // onboarding args.
                AppSettings.IsFirstShowOnBoarding = false;

                var args = new OnBoardingNavigationArgs
                {
                    ShowTutorial = true,
                    SearchBuildingsArgs = navigationArgs,
                    NavigateToUpdateInfo = Preferences.Get("LastStartedVesrion", "") != AppInfo.VersionString,
                };

                await NavigateTo<OnBoardingViewModel, OnBoardingNavigationArgs>(args);
            }
        }

        /// <summary>
        /// The default only yields; the subclasses supply the network calls.
        /// </summary>
        protected virtual async Task ConfirmCodeAsync()
        {
            await Task.Yield();
        }

        protected virtual async Task RetryToGetCodeAgainAsync()
        {
            await Task.Yield();
        }

        private async Task ShowUpdateInfo(SearchBuildingsNavigationArgs navigationArgs)
        {
            // Runs inside ExceptionInterceptor.Intercept. Without a connection it shows an alert
            // and returns without navigating anywhere.
            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var updateManager = Mvx.IoCProvider.Resolve<IUpdateManager>();
                var updateInfo = await updateManager.CheckUpdates();

                // The update screen is shown only when the returned update info matches the
                // running version exactly. When it does not match, or when it is null, navigation
                // goes straight to the main screen.
                if (updateInfo.IsNotNull() && updateInfo.Version == AppInfo.VersionString)
                {
                    await NavigateTo<UpdateInfoViewModel, UpdateInfoNavigationArgs>(new UpdateInfoNavigationArgs
                    {
                        SearchBuildingsArgs = navigationArgs,
                        UpdateInfo = updateInfo,
                    });
                }
                else
                {
                    await NavigateTo<MainViewModel, SearchBuildingsNavigationArgs>(navigationArgs);
                }
            });
        }

        private async Task CheckOnBoardings()
        {
            // The request is skipped once onboarding has been shown. Any failure while loading
            // categories counts as having no stories.
            if (AppSettings.IsFirstShowOnBoarding == false)
            {
                return;
            }

            try
            {
                var managerInteraction = Mvx.IoCProvider.Resolve<IInteractionManager>();
                var cats = await managerInteraction.GetOnBoardingCategories(false);
                _hasStories = cats.Any(cat => cat.Id == 1);
            }
            catch (Exception)
            {
                _hasStories = false;
            }
        }

        private void InitTimer()
        {
            // The interval is one second. System.Timers.Timer raises Elapsed on a thread-pool
            // thread, so TimerSeconds and CanGetCodeAgain are set from that thread.
            _timer = new Timer(1000);
            _timer.Elapsed += TimerElapsed;
        }

        protected void DisableGetCodeAgain()
        {
            CanGetCodeAgain = false;

            _leftSeconds = TotalTimerSeconds;
            UpdateTimerSeconds(_leftSeconds);

            _timer.Start();
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The counter is decremented before the check. Starting from 60, the first tick shows
            // 59, and the tick that reaches 0 enables resend instead of showing 0:00.
            if (--_leftSeconds <= 0)
            {
                EnableGetCodeAgain();
                return;
            }

            UpdateTimerSeconds(_leftSeconds);
        }

        protected void UpdateTimerSeconds(int seconds)
        {
            // Formats the seconds as minutes:seconds with a fixed suffix; for example, 59 gives
            // "0:59 сек" and 60 gives "1:00 сек".
            var span = TimeSpan.FromSeconds(seconds);
            TimerSeconds = $"{span:m\\:ss} сек";
        }

        protected void EnableGetCodeAgain()
        {
            // Stopping the timer ends the ticks, so _leftSeconds stops at zero until the next
            // DisableGetCodeAgain.
            _timer?.Stop();
            CanGetCodeAgain = true;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The timer is stopped and disposed only when the view is finishing. A view destroyed
            // with viewFinishing false keeps the countdown running.
            if (viewFinishing)
            {
                _timer?.Stop();
                _timer?.Dispose();
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}
