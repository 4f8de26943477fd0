/*
 * Stores screen-level settings in Xamarin.Essentials Preferences: filter settings per building
 * type, the empty-floors toggle, pending reservation data, the reservation screen flag, the
 * selected statistics period and the complexes view mode. Objects are kept as JSON through
 * Newtonsoft, and every getter falls back to a default or null when its key is missing or the
 * stored text fails to deserialize. Saving filters also publishes FiltersChangedMessage through
 * the MvvmCross messenger. Creating the provider erases the stored period, so a period is only
 * read back after it has been saved again since that construction.
 */
using System;
using Newtonsoft.Json;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Messages;
using Xamarin.Essentials;
using Mvx = MvvmCross.Mvx;

namespace DorraVex.Core.Providers.Preferences
{
    public class PreferencesProvider : IPreferencesProvider
    {
        /// <summary>
        /// Combined with the BuildingType name to give one filter key per building type, so
        /// renaming an enum member loses that type's saved filters.
        /// </summary>
        private const string KeyPrefix = "FilterSetting";

        private const string EmptyFloorsVisibilityStateKey = "CheckmatesEmptyFloorsVisibilityState";
        private const string ReservationDataKey = "ReservationData";
        private const string SendReservationScreenState = "SendReservationScreenState";

        private const string PeriodKey = "DealsSelectedPeriod";
        /// <summary>
        /// The identifier begins with a Cyrillic letter, so it does not clash with the
        /// ComplexesViewType enum used below; searches typed with a Latin C will not find it.
        /// </summary>
        public const string СomplexesViewType = "ComplexesView";

        public PreferencesProvider()
        {
            // фикс фильтра для статустстики,
            // чтобы при убийстве приложения, 
            // статистика всегда открывалась с "За последние 30 дней"
            Xamarin.Essentials.Preferences.Remove(PeriodKey);
        }
        
        public FilterSettings GetFilterSettings(BuildingType buildingType)
        {
            try
            {
                // A missing key gives fresh default settings. Text that fails to deserialize is
                // caught and also gives defaults, while stored "null" comes back as null.
                string json = Xamarin.Essentials.Preferences.Get($"{KeyPrefix}.{buildingType}", string.Empty);

                if (json.IsNullOrEmpty())
                {
                    return new FilterSettings();
                }

                return JsonConvert.DeserializeObject<FilterSettings>(json);
            }
            catch (Exception e)
            {
                return new FilterSettings();
            }
        }

        public void SaveFilterSettings(FilterSettings settings, BuildingType buildingType, bool saveStatuses = false)
        {
            // Unless saveStatuses is true, ClearStatuses runs on the passed instance before it is
            // serialized.
            if (!saveStatuses)
            {
                settings.ClearStatuses();
            }

            string key = $"{KeyPrefix}.{buildingType}";
            string json = JsonConvert.SerializeObject(settings);
            // The value is stored before the message is published, so subscribers that read the
            // setting back get the new one.
            Xamarin.Essentials.Preferences.Set(key, json);
            
            if (settings.IsNotNull())
            {
                Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>()
                    .Publish(new FiltersChangedMessage(this, settings, buildingType));
            }
        }

        public void SetCheckmatesEmptyFloorsVisibilityState(bool state)
        {
            Xamarin.Essentials.Preferences.Set(EmptyFloorsVisibilityStateKey, state);
        }

        public bool GetCheckmatesEmptyFloorsVisibilityState()
        {
            // Reads false until a state has been set.
            return Xamarin.Essentials.Preferences.Get(EmptyFloorsVisibilityStateKey, false);
        }

        public void SetReservationData(ReservationEntity reservationEntity)
        {
            string json = JsonConvert.SerializeObject(reservationEntity);
            Xamarin.Essentials.Preferences.Set(ReservationDataKey, json);
        }
        
        public ReservationEntity GetReservationData()
        {
            // Returns null when nothing is stored or the JSON cannot be read.
            var data = Xamarin.Essentials.Preferences.Get(ReservationDataKey, null);

            if (!data.IsNotNullNorEmpty())
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<ReservationEntity>(data);
            }
            catch
            {
                return null;
            }
        }

        public void SetSendReservationScreenState(bool opened)
        {
            Xamarin.Essentials.Preferences.Set(SendReservationScreenState, opened);
        }
        
        public bool GetSendReservationScreenState()
        {
            return Xamarin.Essentials.Preferences.Get(SendReservationScreenState, false);
        }

        public void SaveSelectedPeriod(PeriodSelectedMessage period)
        {
            // The whole message is serialized; GetSavedPeriod reads it back and returns null when
            // nothing is stored or the text fails to parse.
            string json = JsonConvert.SerializeObject(period);
            Xamarin.Essentials.Preferences.Set(PeriodKey, json);
        }

        public PeriodSelectedMessage GetSavedPeriod()
        {
            string json = Xamarin.Essentials.Preferences.Get(PeriodKey, null);

            if (!json.IsNotNullNorEmpty())
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<PeriodSelectedMessage>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SaveСomplexesViewType(ComplexesViewType viewType)
        {
            string json = JsonConvert.SerializeObject(viewType);
            Xamarin.Essentials.Preferences.Set(СomplexesViewType, json);
        }

        public ComplexesViewType GetСomplexesViewType()
        {
            // Falls back to ComplexesViewType.List when no value is stored or the stored text
            // cannot be parsed.
            string json = Xamarin.Essentials.Preferences.Get(СomplexesViewType, null);

            if (!json.IsNotNullNorEmpty())
            {
                return ComplexesViewType.List;
            }

            try
            {
                return JsonConvert.DeserializeObject<ComplexesViewType>(json);
            }
            catch (Exception)
            {
                return ComplexesViewType.List;
            }
        }
    }
}
