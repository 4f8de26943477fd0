using Android.App;
using Android.Content.PM;
using Android.Views;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Login
{
    /// <summary>
    /// The sign-in by e-mail; the form is bound in the layout, and the calculator opened by "skip"
    /// is placed in its fragment_container.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class LoginByEmailActivity : BaseActivity<LoginByEmailViewModel>
    {
        public LoginByEmailActivity() : base(Resource.Layout.activity_login_by_email)
        {
        }
    }
}
