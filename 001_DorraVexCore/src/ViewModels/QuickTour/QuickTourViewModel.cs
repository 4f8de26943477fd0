using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Login;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.QuickTour
{
    /// <summary>
    /// First-launch tour: hosts its pages in a view pager. Passing the last page or skipping ends
    /// the first launch, so the splash goes to login from then on.
    /// </summary>
    public class QuickTourViewModel : BasePageModel
    {
        /// <summary>
        /// Pages in pager order: geoposition, then notifications.
        /// </summary>
        public const int PagesCount = 2;

        private int _currentPage;
        private bool _isFinished;

        public QuickTourViewModel()
        {
            ShowInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels);
            NextCommand = new MvxAsyncCommand(NextAsync);
            SkipCommand = new MvxAsyncCommand(FinishAsync);
        }

        /// <summary>
        /// Run by the host view once its pager exists, so the pages can be placed in it.
        /// </summary>
        public IMvxAsyncCommand ShowInitialViewModelsCommand { get; }

        public IMvxAsyncCommand NextCommand { get; }

        public IMvxAsyncCommand SkipCommand { get; }

        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                SetProperty(ref _currentPage, value);
                RaisePropertyChanged(() => IsLastPage);
            }
        }

        public bool IsLastPage => CurrentPage >= PagesCount - 1;

        private async Task ShowInitialViewModels()
        {
            await NavigationService.Navigate<GeopositionQuickTourViewModel>();
            await NavigationService.Navigate<NotificationQuickTourViewModel>();
        }

        private async Task NextAsync()
        {
            if (IsLastPage)
            {
                await FinishAsync();
                return;
            }

            CurrentPage++;
        }

        private async Task FinishAsync()
        {
            // Next on the last page and Skip may both arrive; the tour ends once.
            if (_isFinished)
            {
                return;
            }

            _isFinished = true;
            // The key SplashViewModel reads; it defaults to true until written here.
            Preferences.Set("IsFirstLaunchKey", false);
            await NavigateTo<LoginViewModel>();
        }
    }
}
