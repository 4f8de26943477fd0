using Android.Gms.Maps.Model;
using DorraVex.Core.Helpers;

namespace DorraVex.Droid.Utils
{
    public static class MapUtils
    {
        /// <summary>
        /// Centre of St Petersburg, used while no city is chosen, as on the other map screens.
        /// </summary>
        private const double DefaultLatitude = 59.93863;
        private const double DefaultLongitude = 30.31413;

        /// <summary>
        /// The point a map opens on: the chosen city.
        /// </summary>
        public static LatLng GetLatLng()
        {
            var city = AppSettings.CityObject;

            return city != null
                ? new LatLng(city.Latitude, city.Longitude)
                : new LatLng(DefaultLatitude, DefaultLongitude);
        }
    }
}
