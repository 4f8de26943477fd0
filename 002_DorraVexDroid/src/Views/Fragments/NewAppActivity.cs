/*
 * Portrait-only activity for NewAppViewModel that uses the app theme and passes the NewAppActivity
 * layout to the base class.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Fragments
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewAppActivity : BaseActivity<NewAppViewModel>
    {
        public NewAppActivity()
            : base(Resource.Layout.NewAppActivity)
        {
        }
    }
}
