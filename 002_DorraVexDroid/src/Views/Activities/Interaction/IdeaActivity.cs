using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Idea;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Interaction
{
    /// <summary>
    /// A portrait-only form for the agent's idea, with a close action from its base.
    /// </summary>
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme")]
    public class IdeaActivity : BaseCloseActivity<IdeaViewModel>
    {
        public IdeaActivity() : base(Resource.Layout.activity_idea)
        {
        }
    }
}
