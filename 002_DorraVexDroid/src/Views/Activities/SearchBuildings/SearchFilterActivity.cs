using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.SearchBuildings
{
    /// <summary>
    /// The filter screen's search field: suggestions for the typed query, a tap returns one.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SearchFilterActivity : BaseSearchActivity<SearchFilterViewModel>
    {
        public SearchFilterActivity() : base(Resource.Layout.activity_search_filter)
        {
        }
    }
}
