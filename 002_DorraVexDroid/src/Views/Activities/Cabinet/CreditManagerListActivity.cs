using Android.App;
using Android.Content.PM;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Cabinet.Reservations;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// Picks the credit manager of a mortgage booking; a tapped row closes the screen with it. The
    /// list comes from its base; the toolbar's reset item runs ResetCommand, which clears the
    /// choice.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class CreditManagerListActivity : ResettableSelectableListActivity<CreditManagerListViewModel, SelectableFeedItemViewModel<CreditManagerEntity>>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<SelectableFeedItemViewModel<CreditManagerEntity>, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
