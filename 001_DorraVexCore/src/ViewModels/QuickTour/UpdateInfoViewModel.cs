using System.Threading.Tasks;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.QuickTour
{
    /// <summary>
    /// What is new in a version. Opened from About it just closes; opened on launch it records the
    /// running version, so it shows once a version, and closing it goes on to the main screen.
    /// </summary>
    public class UpdateInfoViewModel : BasePageModel<UpdateInfoNavigationArgs>
    {
        private UpdateInfoNavigationArgs _navigationArgs;
        private string _version;
        private string _changes;
        private bool _isClosed;

        public override string Title => AppStrings.UpdateInfoTitle;

        /// <summary>
        /// For example "Версия 2.4.0".
        /// </summary>
        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public string Changes
        {
            get => _changes;
            set => SetProperty(ref _changes, value);
        }

        public override void Prepare(UpdateInfoNavigationArgs parameter)
        {
            _navigationArgs = parameter ?? new UpdateInfoNavigationArgs();

            Version = $"{AppStrings.VersionString} {_navigationArgs.UpdateInfo?.Version}";
            Changes = _navigationArgs.UpdateInfo?.Changes;

            if (!_navigationArgs.CloseAfterShow)
            {
                // The key the splash and the code screens compare with the running version.
                Preferences.Set("LastStartedVesrion", AppInfo.VersionString);
            }
        }

        public override async Task CloseAsync()
        {
            if (_navigationArgs.CloseAfterShow)
            {
                await base.CloseAsync();
                return;
            }

            // On launch there is nothing to go back to: closing goes on to the main screen, once.
            if (_isClosed)
            {
                return;
            }

            _isClosed = true;

            if (_navigationArgs.SearchBuildingsArgs == null)
            {
                await NavigateTo<MainViewModel>();
            }
            else
            {
                await NavigateTo<MainViewModel, SearchBuildingsNavigationArgs>(_navigationArgs.SearchBuildingsArgs);
            }
        }
    }
}
