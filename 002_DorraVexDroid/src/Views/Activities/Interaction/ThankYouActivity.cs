/*
 * Portrait activity that shows ThankYouViewModel in the activity_thank_you layout and inherits all
 * other behaviour from BaseActivity.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Interaction
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme")]
    public class ThankYouActivity : BaseActivity<ThankYouViewModel>
    {
        public ThankYouActivity() : base(Resource.Layout.activity_thank_you)
        {
        }
    }
}
