/*
 * Lists metro stations for selection on the shared selectable list base; the only thing set here
 * is how a row is drawn.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Regions;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Regions
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectMetroActivity : BaseSelectableListActivity<SelectMetroViewModel, MetroItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // One row type is registered: MetroItemViewModel, drawn by
            // SelectableFeedItemViewHolder with selectable_feed_item_layout.
            return new TemplateSelector()
                .AddElement<MetroItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }
    }
}
