/*
 * Shows the sort orders for mortgage offers as a selectable list in a portrait-only activity. The
 * generic base gets the row template from GetTemplateSelector and the reset action from Reset.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Fragments.MortgageSelection
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MortgageOffersSortListActivity : ResettableSelectableListActivity<MortgageOffersSortListViewModel, MortgageOffersSortItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<MortgageOffersSortItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        /// <summary>
        /// Runs ResetCommand directly on ViewModel, not through the ExecuteCommand helper.
        /// </summary>
        protected override void Reset() => ViewModel.ResetCommand.Execute();
    }
}
