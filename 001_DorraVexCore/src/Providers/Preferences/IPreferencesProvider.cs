/*
 * Declares paired save and load operations for stored preferences: filter settings kept per
 * building type, a visibility flag for empty floors, reservation data, the send-reservation screen
 * state, the selected period, and the complexes view type.
 */
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.ViewModels.Messages;

namespace DorraVex.Core.Providers.Preferences
{
    public interface IPreferencesProvider
    {
        FilterSettings GetFilterSettings(BuildingType buildingType);
        /// <summary>
        /// The optional saveStatuses flag is false when callers omit it.
        /// </summary>
        void SaveFilterSettings(FilterSettings settings, BuildingType buildingType, bool saveStatuses = false);

        void SetCheckmatesEmptyFloorsVisibilityState(bool state);
        bool GetCheckmatesEmptyFloorsVisibilityState();

        void SetReservationData(ReservationEntity reservationEntity);
        ReservationEntity GetReservationData();
        void SetSendReservationScreenState(bool opened);
        bool GetSendReservationScreenState();

        void SaveSelectedPeriod(PeriodSelectedMessage period);
        PeriodSelectedMessage GetSavedPeriod();

        void SaveСomplexesViewType(ComplexesViewType viewType);
        ComplexesViewType GetСomplexesViewType();
    }
}
