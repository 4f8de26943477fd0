// Stand-in for Android.Gms.Location, Android.Gms.Tasks and Android.Gms.Common.Apis
// (Xamarin.GooglePlayServices.Location, .Tasks, .Basement): declarations only, for the Droid
// code's compile; nothing here runs.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetSmallestDisplacement(float smallestDisplacementMeters) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
        public LocationRequest SetPriority(int priority) => this;
    }

    public sealed class LocationSettingsRequest : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;
            public Builder SetAlwaysShow(bool show) => this;
            /// <summary>
            /// Build always returns null in this stub, whereas the library returns the built
            /// request.
            /// </summary>
            public LocationSettingsRequest Build() => null;
        }
    }

    public static class LocationSettingsStatusCodes
    {
        public const int ResolutionRequired = 6;
    }

    public static class LocationServices
    {
        /// <summary>
        /// This stub always gives null, whereas the library returns a settings client for the
        /// activity.
        /// </summary>
        public static SettingsClient GetSettingsClient(Activity activity) => null;
    }

    public class SettingsClient : Java.Lang.Object
    {
        public virtual Tasks.Task CheckLocationSettings(LocationSettingsRequest request) => null;
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        public virtual System.Threading.Tasks.Task<Android.Locations.Location> GetLastLocationAsync() => null;
    }
}

namespace Android.Gms.Tasks
{
    public abstract class Task : Java.Lang.Object
    {
        public abstract bool IsCanceled { get; }
        public abstract bool IsSuccessful { get; }
        public abstract Java.Lang.Object Result { get; }
        public abstract Java.Lang.Exception Exception { get; }
        public abstract Task AddOnCompleteListener(IOnCompleteListener listener);
    }

    public interface IOnCompleteListener : IJavaObject
    {
        void OnComplete(Task task);
    }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception
    {
        /// <summary>
        /// StatusCode is always 0 here, whereas the library reports the failure's status code.
        /// </summary>
        public int StatusCode => 0;
    }

    public class ResolvableApiException : ApiException
    {
        public void StartResolutionForResult(Activity activity, int requestCode) { }
    }
}
