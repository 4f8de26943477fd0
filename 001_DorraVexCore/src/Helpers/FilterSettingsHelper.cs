using MvvmCross;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Providers.Preferences;

namespace DorraVex.Core.Helpers
{
    public static class FilterSettingsHelper
    {
        /// <summary>
        /// Puts the mortgage selection into the saved new-buildings filter and saves it; the save
        /// publishes FiltersChangedMessage, by which the screens that show the selection update.
        /// The rest of the saved filter, statuses included, is kept.
        /// </summary>
        public static void ChangeGlobalMortgageSelectionFilterAndRaise(MortgageSelectionEntity mortgageSelection)
        {
            var preferencesProvider = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
            var settings = preferencesProvider.GetFilterSettings(BuildingType.New);
            settings.MortgageSelection = mortgageSelection;
            preferencesProvider.SaveFilterSettings(settings, BuildingType.New, true);
        }
    }
}
