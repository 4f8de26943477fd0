using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Helpers;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// The search tab. It hosts two filter screens, new buildings at tab index 0 and commercial
    /// premises at tab index 1, tells them which one is shown, and clears the shown one's filters.
    /// </summary>
    public class SearchBuildingsViewModel : BasePageModel
    {
        private readonly IMvxMessenger mvxMessenger;
        private readonly IPreferencesProvider preferencesProvider;

        private int currentTabIndex;
        private bool filtersShown;

        public SearchBuildingsViewModel(IMvxMessenger mvxMessenger, IPreferencesProvider preferencesProvider)
        {
            this.mvxMessenger = mvxMessenger;
            this.preferencesProvider = preferencesProvider;
        }

        /// <summary>
        /// Every change is announced, so only the shown filter screen counts its results.
        /// </summary>
        public int CurrentTabIndex
        {
            get => currentTabIndex;
            set
            {
                SetProperty(ref currentTabIndex, value);
                mvxMessenger.Publish(new FilterTabChangedMessage(this, value));
            }
        }

        /// <summary>
        /// Opens both filter screens for the stored city. The view asks for this each time it is
        /// created, but the screens are opened only once.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            if (filtersShown)
            {
                return;
            }

            filtersShown = true;
            var city = AppSettings.CityObject;

            await Task.WhenAll(NavigationService.Navigate<NewBuildingsFilterViewModel, CityEntity>(city),
                               NavigationService.Navigate<CommercialBuildingsFilterViewModel, CityEntity>(city));
        }

        /// <summary>
        /// Clears the filters of the shown tab: its saved settings are replaced with empty ones,
        /// which the filter screen then reloads on the clear message.
        /// </summary>
        public Task ReloadAsync()
        {
            var buildingType = CurrentTabIndex == 0 ? BuildingType.New : BuildingType.Commercial;

            preferencesProvider.SaveFilterSettings(new FilterSettings(), buildingType, true);
            mvxMessenger.Publish(new ClearFiltersMessage(this, CurrentTabIndex));

            return Task.CompletedTask;
        }
    }
}
