// Stand-in for the Android side of Xamarin.Essentials (Platform, DeviceDisplay): declarations
// only, for the Droid code's compile; nothing here runs.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity => null;
        public static void Init(Application application) { }
        public static void Init(Activity activity, Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => default;
    }

    public readonly struct DisplayInfo
    {
        public double Width => 0;
    }
}
