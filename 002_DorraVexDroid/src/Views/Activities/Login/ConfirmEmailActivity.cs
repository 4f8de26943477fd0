using Android.App;
using Android.Content.PM;
using Android.Views;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Login
{
    /// <summary>
    /// The one-time code screen of the e-mail sign-in; the code field, the countdown and the
    /// resend are bound in the layout.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ConfirmEmailActivity : BaseActivity<ConfirmEmailViewModel>
    {
        public ConfirmEmailActivity() : base(Resource.Layout.activity_confirm_email)
        {
        }
    }
}
