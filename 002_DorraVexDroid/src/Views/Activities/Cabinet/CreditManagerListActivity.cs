using Android.App;
using Android.Content.PM;
using Android.Views;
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
    public class CreditManagerListActivity : BaseSelectableListActivity<CreditManagerListViewModel, SelectableFeedItemViewModel<CreditManagerEntity>>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<SelectableFeedItemViewModel<CreditManagerEntity>, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_reset, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_item_reset)
            {
                ExecuteCommand(vm => vm.ResetCommand);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
