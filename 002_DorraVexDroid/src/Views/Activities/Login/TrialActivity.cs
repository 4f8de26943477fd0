using Android.App;
using Android.Content.PM;
using Android.Views;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Login
{
    /// <summary>
    /// The trial access request opened from the sign-in; the form is bound in the layout.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class TrialActivity : BaseActivity<TrialViewModel>
    {
        public TrialActivity() : base(Resource.Layout.activity_trial)
        {
        }
    }
}
