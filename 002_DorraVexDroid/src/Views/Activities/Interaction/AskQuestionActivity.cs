/*
 * Portrait activity that shows AskQuestionViewModel in the activity_ask_question layout and
 * inherits all other behaviour from BaseCloseActivity.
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
    public class AskQuestionActivity : BaseCloseActivity<AskQuestionViewModel>
    {
        public AskQuestionActivity() : base(Resource.Layout.activity_ask_question)
        {
        }
    }
}
