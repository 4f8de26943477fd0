using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters.MetroDistance;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.SearchBuildings
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MetroDistanceActivity : ResettableSelectableListActivity<MetroDistanceViewModel, SelectableFeedItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<SelectableFeedItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
