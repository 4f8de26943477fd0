/*
 * Checks whether device location settings satisfy a high-accuracy request and, when they do not
 * but can be fixed, shows the system dialog that lets the user turn location on. TurnOnGps builds
 * the request and starts the check. The Play services task it gets back is bridged into a .NET
 * Task through a TaskCompletionSource and TaskCompleteListener. The listener, not the caller,
 * launches the resolution dialog, whose outcome returns to the top activity with the GpsOn request
 * code.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Gms.Tasks;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace DorraVex.Droid.Platform.Services
{
    public static class GPSSettingsService
    {
        /// <summary>
        /// async void hands control back to the caller at the first await, so callers cannot wait
        /// for or observe the outcome.
        /// </summary>
        public static async void TurnOnGps()
        {
            var locationRequest = new LocationRequest();
            // SetInterval and SetFastestInterval take milliseconds and SetSmallestDisplacement
            // takes meters.
            locationRequest.SetInterval(10);
            locationRequest.SetSmallestDisplacement(10);
            locationRequest.SetFastestInterval(10);
            locationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);

            var builder = new LocationSettingsRequest.Builder();
            builder.AddLocationRequest(locationRequest);
            builder.SetAlwaysShow(true);

            Android.Gms.Tasks.Task task = LocationServices.GetSettingsClient(Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()
                .Activity).CheckLocationSettings(builder.Build());
            var tcs = new TaskCompletionSource<Java.Lang.Object>();
            var tcl = new TaskCompleteListener(tcs);
            task.AddOnCompleteListener(tcl);
            await tcs.Task;
        }
    }
    public class TaskCompleteListener : Java.Lang.Object, IOnCompleteListener
    {
        readonly TaskCompletionSource<Java.Lang.Object> taskCompletionSource;

        public TaskCompleteListener(TaskCompletionSource<Java.Lang.Object> tcs) => taskCompletionSource = tcs;

        /// <summary>
        /// Canceled and successful tasks complete the source. Among failures only an ApiException
        /// with status ResolutionRequired leads to the dialog, and the listed exceptions from
        /// starting it are caught and ignored.
        /// </summary>
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            if (task.IsCanceled)
                taskCompletionSource.SetCanceled();
            else if (task.IsSuccessful)
                taskCompletionSource.SetResult(task.Result);
            else if (task.Exception is ApiException)
            {
                var status_code = ((ApiException)task.Exception).StatusCode;

                if (status_code != LocationSettingsStatusCodes.ResolutionRequired)
                    return;

                try
                {
                    ((ResolvableApiException)task.Exception).StartResolutionForResult(Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()
                .Activity, (int)PermissionRequestEnum.GpsOn);
                }
                catch (IntentSender.SendIntentException)
                {
                }
                catch (Java.Lang.ClassCastException)
                {
                }
            }
        }
    }
}
