using Android.App;
using Android.Content.PM;
using Android.Views;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// Picks the clients the deal list is filtered by; the search, the list and the reset and apply
    /// buttons are bound in the layout.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class SearchClientsActivity : BaseActivityTitled<SearchClientsViewModel>
    {
        public SearchClientsActivity() : base(Resource.Layout.activity_search_clients)
        {
        }
    }
}
