using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.QuickTour;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.OnBoarding
{
    /// <summary>
    /// What is new in this version, shown on launch or from About; the texts and the button that
    /// closes it (on launch, on to the main screen) are bound in the layout. NoHistory drops it from
    /// the back stack once the next screen opens, as with the stories.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateInfoActivity : BaseActivity<UpdateInfoViewModel>
    {
        public UpdateInfoActivity() : base(Resource.Layout.activity_update_info)
        {
        }
    }
}
