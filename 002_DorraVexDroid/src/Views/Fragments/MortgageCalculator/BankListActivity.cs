/*
 * Shows the mortgage calculator's banks as a selectable list in a portrait-only activity. It gives
 * the generic resettable list activity its row template and a Reset that runs the view model's
 * ResetCommand through ExecuteCommand.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.MortgageCalculator;
using DorraVex.Core.ViewModels.MortgageCalculator.Items;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Fragments.MortgageCalculator
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class BankListActivity : ResettableSelectableListActivity<BankListViewModel, BankItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<BankItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.item_bank);
        }

        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
