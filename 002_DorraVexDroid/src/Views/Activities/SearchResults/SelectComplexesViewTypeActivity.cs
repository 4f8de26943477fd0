/*
 * Lists the view types for the search results' complexes for selection on the shared selectable
 * list base.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.SearchResults
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectComplexesViewTypeActivity : BaseSelectableListActivity<SelectComplexesViewTypeViewModel, SelectComplexesViewTypeItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // Rows use their own ViewTypeSelectableViewHolder and the item_view_type layout, not
            // the shared selectable_feed_item_layout.
            return new TemplateSelector()
                .AddElement<SelectComplexesViewTypeItemViewModel, ViewTypeSelectableViewHolder>(Resource.Layout.item_view_type);
        }
    }
}
