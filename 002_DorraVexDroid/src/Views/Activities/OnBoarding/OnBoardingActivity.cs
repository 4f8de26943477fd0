using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Onboardings;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.OnBoarding
{
    /// <summary>
    /// The stories shown after sign-in or from the side menu; the slides, progress and buttons are
    /// bound in the layout. NoHistory drops it from the back stack once the next screen opens.
    /// </summary>
    [Activity(
        Theme = "@style/Theme.AppCompat.Light.NoActionBar.FullScreen",
        NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class OnBoardingActivity : BaseActivity<OnBoardingViewModel>
    {
        public OnBoardingActivity() : base(Resource.Layout.activity_on_boarding)
        {
        }
    }
}
