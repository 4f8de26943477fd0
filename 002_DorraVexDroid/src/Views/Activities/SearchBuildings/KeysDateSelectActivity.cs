/*
 * Lists key handover dates for selection on the shared selectable list base. Each date is a
 * KeysDateEntity wrapped in the generic SelectableFeedItemViewModel.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.SearchBuildings
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class KeysDateSelectActivity : BaseSelectableListActivity<KeysDateSelectViewModel, SelectableFeedItemViewModel<KeysDateEntity>>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // Registered under the same closed generic type,
            // SelectableFeedItemViewModel<KeysDateEntity>, that the base is given as its item
            // type.
            return new TemplateSelector()
                .AddElement<SelectableFeedItemViewModel<KeysDateEntity>, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }
    }
}
