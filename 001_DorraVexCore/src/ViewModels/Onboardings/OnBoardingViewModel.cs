using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.OnBoardings;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Data.Managers.Updates;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.QuickTour;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Onboardings
{
    /// <summary>
    /// Shows the stories of one category, one slide at a time. After the last slide, or on close,
    /// it either closes or goes on with the launch: update info when asked for, else the main
    /// screen.
    /// </summary>
    public class OnBoardingViewModel : BasePageModel<OnBoardingNavigationArgs>
    {
        /// <summary>
        /// The category ids the splash and the code screens look for.
        /// </summary>
        private const int TutorialCategoryId = 1;
        private const int AdvertisingCategoryId = 2;

        private readonly IInteractionManager _interactionManager;
        private readonly IUpdateManager _updateManager;

        private OnBoardingNavigationArgs _navigationArgs = new OnBoardingNavigationArgs();
        private MvxObservableCollection<OnBoardingDto> _slides = new MvxObservableCollection<OnBoardingDto>();
        private int _currentIndex = -1;
        private bool _isFinished;

        public OnBoardingViewModel(IInteractionManager interactionManager, IUpdateManager updateManager)
        {
            _interactionManager = interactionManager;
            _updateManager = updateManager;

            NextCommand = new MvxAsyncCommand(NextAsync);
            PreviousCommand = new MvxCommand(Previous);
            SlideButtonCommand = new MvxCommand(OpenSlideLink);
        }

        public IMvxAsyncCommand NextCommand { get; }

        public IMvxCommand PreviousCommand { get; }

        /// <summary>
        /// Opens the link of the current slide's button.
        /// </summary>
        public IMvxCommand SlideButtonCommand { get; }

        public MvxObservableCollection<OnBoardingDto> Slides
        {
            get => _slides;
            set => SetProperty(ref _slides, value);
        }

        /// <summary>
        /// Each slide shown is reported to the server, so default requests leave it out later.
        /// </summary>
        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                if (SetProperty(ref _currentIndex, value))
                {
                    RaisePropertyChanged(() => CurrentSlide);
                    RaisePropertyChanged(() => Progress);
                    ReportSlideShowed(CurrentSlide);
                }
            }
        }

        public OnBoardingDto CurrentSlide =>
            CurrentIndex >= 0 && CurrentIndex < Slides.Count ? Slides[CurrentIndex] : null;

        /// <summary>
        /// For example "2 / 5".
        /// </summary>
        public string Progress => CurrentSlide == null ? string.Empty : $"{CurrentIndex + 1} / {Slides.Count}";

        public override void Prepare(OnBoardingNavigationArgs parameter)
        {
            _navigationArgs = parameter ?? new OnBoardingNavigationArgs();
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadDataAsync();
        }

        public override async Task LoadDataAsync()
        {
            Loading = true;

            var categoryId = _navigationArgs.ShowTutorial ? TutorialCategoryId : AdvertisingCategoryId;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var slides = await _interactionManager.GetOnBoardingByCategory(categoryId, _navigationArgs.ShowViewed);
                Slides = new MvxObservableCollection<OnBoardingDto>(slides ?? Enumerable.Empty<OnBoardingDto>());
            });

            Loading = false;

            // Nothing to show: the launch goes on, or the page closes, at once.
            if (Slides.IsNullOrEmpty())
            {
                await FinishAsync();
                return;
            }

            CurrentIndex = 0;
        }

        public override async Task CloseAsync()
        {
            await FinishAsync();
        }

        private async Task NextAsync()
        {
            if (CurrentIndex >= Slides.Count - 1)
            {
                await FinishAsync();
                return;
            }

            CurrentIndex++;
        }

        private void Previous()
        {
            if (CurrentIndex > 0)
            {
                CurrentIndex--;
            }
        }

        private void OpenSlideLink()
        {
            var link = CurrentSlide?.ButtonLink;
            if (CurrentSlide?.ButtonVisible != true || link.IsNullOrEmpty())
            {
                return;
            }

            Mvx.IoCProvider.Resolve<IPlatformAction>().OpenUrl(link);
        }

        private void ReportSlideShowed(OnBoardingDto slide)
        {
            if (slide == null)
            {
                return;
            }

            // Runs in the background and a failure is dropped, so paging never waits on it.
            _ = Task.Run(async () =>
            {
                try
                {
                    await _interactionManager.ReportSlideShowed(slide.Id);
                }
                catch (Exception)
                {
                }
            });
        }

        private async Task FinishAsync()
        {
            // The last Next and a close may both arrive; the stories end once.
            if (_isFinished)
            {
                return;
            }

            _isFinished = true;

            if (_navigationArgs.CloseAfterShow)
            {
                await NavigationService.Close(this);
                return;
            }

            if (_navigationArgs.NavigateToUpdateInfo && await ShowUpdateInfoAsync())
            {
                return;
            }

            if (_navigationArgs.SearchBuildingsArgs == null)
            {
                await NavigateTo<MainViewModel>();
            }
            else
            {
                await NavigateTo<MainViewModel, SearchBuildingsNavigationArgs>(_navigationArgs.SearchBuildingsArgs);
            }
        }

        /// <summary>
        /// As on the splash: update info opens only when the server's version is the running one.
        /// Returns false when it did not open, so the caller goes to the main screen.
        /// </summary>
        private async Task<bool> ShowUpdateInfoAsync()
        {
            var isShown = false;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    return;
                }

                var updateInfo = await _updateManager.CheckUpdates();
                if (updateInfo.IsNotNull() && updateInfo.Version == AppInfo.VersionString)
                {
                    isShown = true;
                    await NavigateTo<UpdateInfoViewModel, UpdateInfoNavigationArgs>(new UpdateInfoNavigationArgs
                    {
                        SearchBuildingsArgs = _navigationArgs.SearchBuildingsArgs,
                        UpdateInfo = updateInfo,
                    });
                }
            });

            return isShown;
        }
    }
}
