/*
 * Keeps app-wide user and device settings in Xamarin.Essentials Preferences, one key per property,
 * and each property returns a default when its key was never written. Most keys come from nameof
 * on the property; a few are fixed strings. The selected city is stored as JSON text in a private
 * string and exposed as an entity through CityObject. DeviceId creates and stores a GUID on its
 * first read. The two city methods let callers open the city picker through MvvmCross navigation
 * and then announce the chosen city through the messenger.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Cities;
using DorraVex.Core.ViewModels.Messages;
using Xamarin.Essentials;
using MvvmCross;
using MvvmCross.Navigation;

namespace DorraVex.Core.Helpers
{
    // Add the values you'd like to be backed by the settings
    // Dont for get to set their default value
    // Make sure to use the corresponding type
    public static class AppSettings
    {
        public static string Email
        {
            // Because the key is nameof(Email), renaming the property changes the stored key, and
            // values saved earlier are no longer read; the same holds for every nameof-keyed
            // property here.
            get => Preferences.Get(nameof(Email), string.Empty);
            set => Preferences.Set(nameof(Email), value);
        }

        public static string ApplicationType
        {
            // The key is fixed text, independent of the property name, so this property can be
            // renamed without losing stored data.
            get => Preferences.Get("ApplicationTypeKey", string.Empty);
            set => Preferences.Set("ApplicationTypeKey", value);
        }

        public static string UserAgent
        {
            get => Preferences.Get("UserAgentKey", string.Empty);
            set => Preferences.Set("UserAgentKey", value);
        }

        public static string UniqueDeviceId
        {
            get => Preferences.Get("DeviceIdKey", string.Empty);
            set => Preferences.Set("DeviceIdKey", value);
        }

        public static string Phone
        {
            get => Preferences.Get(nameof(Phone), string.Empty);
            set => Preferences.Set(nameof(Phone), value);
        }

        public static int Limit
        {
            get => Preferences.Get(nameof(Limit), 0);
            set => Preferences.Set(nameof(Limit), value);
        }

        public static string Token
        {
            get => Preferences.Get("TokenCacheKey", string.Empty);
            set => Preferences.Set("TokenCacheKey", value);
        }

        public static string IconId
        {
            get => Preferences.Get("IconIdKey", string.Empty);
            set => Preferences.Set("IconIdKey", value);
        }

        public static string Name
        {
            get => Preferences.Get(nameof(Name), string.Empty);
            set => Preferences.Set(nameof(Name), value);
        }

        /// <summary>
        /// Reads return null while nothing is stored. Setting null stores the JSON text "null",
        /// which is non-empty and deserializes back to null.
        /// </summary>
        public static CityEntity CityObject
        {
            get
            {
                if (!string.IsNullOrEmpty(City))
                {
                    return JsonConvert.DeserializeObject<CityEntity>(City);
                }
                return null;
            }
            set => City = JsonConvert.SerializeObject(value);
        }
        
        public static string AgencyName
        {
            get => Preferences.Get(nameof(AgencyName), string.Empty);
            set => Preferences.Set(nameof(AgencyName), value);
        }
        
        public static string AgencyLogo
        {
            get => Preferences.Get(nameof(AgencyLogo), string.Empty);
            set => Preferences.Set(nameof(AgencyLogo), value);
        }

        /// <summary>
        /// Holds the city as raw JSON and is only reached through CityObject.
        /// </summary>
        private static string City
        {
            get => Preferences.Get(nameof(City), string.Empty);
            set => Preferences.Set(nameof(City), value);
        }

        public static string PushToken
        {
            get => Preferences.Get(nameof(PushToken), string.Empty);
            set => Preferences.Set(nameof(PushToken), value);
        }
        
        public static bool IsTester
        {
            get => Preferences.Get(nameof(IsTester), false);
            set => Preferences.Set(nameof(IsTester), value);
        }

        public static bool IsTestServerEnabled
        {
            get => Preferences.Get(nameof(IsTestServerEnabled), false);
            set => Preferences.Set(nameof(IsTestServerEnabled), value);
        }
        
        public static int UserType
        {
            // Reads as 99 until a value has been stored.
            get => Preferences.Get(nameof(UserType), 99);
            set => Preferences.Set(nameof(UserType), value);
        }
        
        public static bool IsFirstShowOnBoarding
        {
            get => Preferences.Get(nameof(IsFirstShowOnBoarding), true);
            set => Preferences.Set(nameof(IsFirstShowOnBoarding), value);
        }

        /// <summary>
        /// The first read with nothing stored creates a GUID, saves it through _deviceId and
        /// returns it; later reads return that stored value. It uses the key "DeviceId", not the
        /// "DeviceIdKey" behind UniqueDeviceId.
        /// </summary>
        public static string DeviceId
        {
            get
            {
                if (!string.IsNullOrEmpty(_deviceId))
                {
                    return _deviceId;
                }

                string newId = Guid.NewGuid().ToString();
                _deviceId = newId;
                return newId;
            }
        }

        private static string _deviceId
        {
            get => Preferences.Get(nameof(DeviceId), string.Empty);
            set => Preferences.Set(nameof(DeviceId), value);
        }

        public static async System.Threading.Tasks.Task<CityEntity> CityChangeBegin()
        {
            // Passes the current CityObject, possibly null, to SelectCityViewModel and awaits its
            // list result. Returns null when the screen yields no list or an empty one, otherwise
            // the first item's Entity.
            var result = await Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<SelectCityViewModel, CityEntity, System.Collections.Generic.List<CityItemViewModel>>(CityObject);
            return result?.FirstOrDefault()?.Entity;
        }

        public static void CityChangeComplete(object sender, CityEntity city)
        {
            // Publishes CityChangedMessage with the sender and city so messenger subscribers can
            // react; it does not store the city itself.
            Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new CityChangedMessage(sender, city));
        }
    }
}
