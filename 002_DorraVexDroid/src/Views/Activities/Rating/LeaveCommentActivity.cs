using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Rating;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Rating
{
    /// <summary>
    /// The comment form opened after a low rating, over whatever screen is shown; a close action
    /// comes from its base.
    /// </summary>
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme")]
    public class LeaveCommentActivity : BaseCloseActivity<LeaveCommentViewModel>
    {
        public LeaveCommentActivity() : base(Resource.Layout.activity_leave_comment)
        {
        }
    }
}
