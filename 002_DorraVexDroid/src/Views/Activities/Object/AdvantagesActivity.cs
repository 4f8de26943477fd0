/*
 * Portrait activity that shows AdvantagesViewModel in the activity_advantages layout and relies on
 * BaseActivityTitled for everything else.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Object
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme")]
    public class AdvantagesActivity : BaseActivityTitled<AdvantagesViewModel>
    {
        public AdvantagesActivity() : base(Resource.Layout.activity_advantages)
        {
        }
    }
}
