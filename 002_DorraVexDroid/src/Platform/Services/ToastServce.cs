/*
 * Shows a short toast at the bottom center, offset 300 pixels upward, using the current top
 * activity from MvvmCross. When no activity is on top, the message is dropped.
 */
using Android.App;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android;
using DorraVex.Core.Services.Toast;

namespace DorraVex.Droid.Platform.Services
{
    public class ToastServce : IToastService
    {
        public void ShowToast(string message)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activity is null) return;
            var toast = Toast.MakeText(activity.ApplicationContext, message, ToastLength.Short);
            toast.SetGravity(Android.Views.GravityFlags.CenterHorizontal | Android.Views.GravityFlags.Bottom, 0, 300);
            toast.Show();
        }
    }
}
