/*
 * Shows the mortgage types as a selectable list in a portrait-only activity, with the same
 * selectable_feed_item_layout rows as the offer sort list and a Reset that runs the view model's
 * ResetCommand through ExecuteCommand.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.MortgageSelection.MortgageType;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Fragments.MortgageSelection
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MortgageTypeListActivity : ResettableSelectableListActivity<MortgageTypeListViewModel, MortgageTypeItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<MortgageTypeItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
