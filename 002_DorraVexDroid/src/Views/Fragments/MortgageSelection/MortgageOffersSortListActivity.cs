using Android.App;
using Android.Content.PM;
using Android.Views;
using DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Fragments.MortgageSelection
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MortgageOffersSortListActivity : BaseSelectableListActivity<MortgageOffersSortListViewModel, MortgageOffersSortItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<MortgageOffersSortItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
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
                ViewModel.ResetCommand.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
