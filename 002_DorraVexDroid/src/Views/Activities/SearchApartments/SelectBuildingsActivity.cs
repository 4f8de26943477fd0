/*
 * Lists buildings for selection on the shared selectable list base; the only thing set here is how
 * each row is drawn.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.SearchApartments;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.SearchApartments
{
    /// <summary>
    /// Portrait only; no layout is passed here, so the base list activity supplies it.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectBuildingsActivity : BaseSelectableListActivity<SelectBuildingsViewModel, SelectableBuildingItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // Rows reuse the shared selectable_feed_item_layout and its holder.
            return new TemplateSelector()
                .AddElement<SelectableBuildingItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }
    }
}
