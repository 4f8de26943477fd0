using Android.App;
using Android.Content.PM;
using Android.Views;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Login
{
    /// <summary>
    /// The sign-in by phone number opened from the e-mail sign-in; the form, its code request and
    /// the way back to the e-mail sign-in are bound in the layout.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class LoginByPhoneNumberActivity : BaseActivity<LoginByPhoneViewModel>
    {
        public LoginByPhoneNumberActivity() : base(Resource.Layout.activity_login_by_phone_number)
        {
        }
    }
}
