using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// Picks one of the agent's clients for a booking request; the list is bound in the layout and
    /// a tapped row closes the screen with its client.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectClientActivity : BaseActivityTitled<SelectClientViewModel>
    {
        public SelectClientActivity() : base(Resource.Layout.activity_select_client)
        {
        }
    }
}
