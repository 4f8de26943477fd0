// Stand-in for Android.OS, Android.Net, Android.Provider, Android.Telephony, Android.Locations,
// Android.Media and Android.Manifest (Mono.Android): declarations only, for the Droid code's compile.
using Android.Content;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        public Java.Lang.Object Get(string key) => null;
        public string GetString(string key) => null;
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always 0 here, unlike Android, where it gives the device's API level, so any check
            /// against JellyBeanMr1 or later comes out false.
            /// </summary>
            public static BuildVersionCodes SdkInt => default;
        }
    }

    public enum BuildVersionCodes
    {
        JellyBeanMr1 = 17,
    }

}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => null;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) => null;
        }
    }
}

namespace Android.Telephony
{
    public sealed class SmsMessage : Java.Lang.Object
    {
        public static SmsMessage CreateFromPdu(byte[] pdu, string format) => null;
        public string OriginatingAddress => null;
        public string MessageBody => null;
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude => 0;
        public double Longitude => 0;
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public static LocationManager FromContext(Context context) => null;
        public bool IsProviderEnabled(string provider) => false;
    }
}

namespace Android.Media
{
    // The Droid code imports this namespace and uses none of its types.
    public class MediaPlayer : Java.Lang.Object { }
}

namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}
