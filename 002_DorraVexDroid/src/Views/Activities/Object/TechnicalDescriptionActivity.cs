/*
 * Portrait activity that shows TechnicalDescriptionViewModel in the activity_technical_description
 * layout and relies on BaseActivityTitled for everything else.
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
    public class TechnicalDescriptionActivity : BaseActivityTitled<TechnicalDescriptionViewModel>
    {
        public TechnicalDescriptionActivity() : base(Resource.Layout.activity_technical_description)
        {
        }
    }
}
