/*
 * Application class that, after the MvvmCross base startup, initialises Xamarin.Essentials,
 * Acr.UserDialogs, and AppCenter analytics and crash reporting.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Runtime;
using MvvmCross.Platforms.Android.Views;
using System;

namespace DorraVex.Droid
{
    [Application]
    [Register("com.meldevo.AgentPn")]
    public class MainApplication : MvxAndroidApplication
    {
        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Xamarin.Essentials.Platform.Init(this);
            UserDialogs.Init(this);
            // The crash reporting started here is the service that
            // TabViewPresenter.CurrentFragment sends caught errors to.
            Microsoft.AppCenter.AppCenter.Start("APPCENTER_APP_SECRET",
                typeof(Microsoft.AppCenter.Analytics.Analytics),
                typeof(Microsoft.AppCenter.Crashes.Crashes));
        }
    }
}
