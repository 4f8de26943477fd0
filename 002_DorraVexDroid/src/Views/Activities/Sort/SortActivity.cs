/*
 * Lists the sort orders for selection on the shared selectable list base; only the row drawing is
 * set here.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.SearchResults.Sort;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Sort
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SortActivity : BaseSelectableListActivity<SortViewModel, SortItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // Rows use SelectableSortItemViewHolder with the item_sort layout instead of the
            // shared feed item layout.
            return new TemplateSelector()
                .AddElement<SortItemViewModel, SelectableSortItemViewHolder>(Resource.Layout.item_sort);
        }
    }
}
