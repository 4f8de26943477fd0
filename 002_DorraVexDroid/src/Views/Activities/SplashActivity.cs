using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities
{
    /// <summary>
    /// The app start, which the launcher opens through the manifest's icon aliases (ChangeIconService
    /// switches them): SplashViewModel picks the first screen once it appears.
    /// NoHistory drops it from the back stack once the next screen opens.
    /// </summary>
    [Activity(
        Name = "com.meldevo.agentpn.SplashActivity",
        Label = "@string/app_name",
        NoHistory = true,
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : BaseActivity<SplashViewModel>
    {
        public SplashActivity() : base(Resource.Layout.activity_splash)
        {
        }
    }
}
