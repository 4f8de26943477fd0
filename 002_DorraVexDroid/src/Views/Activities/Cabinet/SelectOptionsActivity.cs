using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// Picks the deposit/act or payment options the deal list is filtered by. The list and the
    /// apply button come from its base; the toolbar's reset item runs ResetCommand.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectOptionsActivity : ResettableSelectableListActivity<SelectOptionsViewModel, SelectableFeedItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<SelectableFeedItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
