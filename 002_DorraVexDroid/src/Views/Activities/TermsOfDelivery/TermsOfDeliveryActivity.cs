/*
 * Lists terms of delivery for selection on the shared selectable list base. Each term is a
 * TermsOfDeliveryEntity wrapped in the generic SelectableFeedItemViewModel.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.TermsOfDelivery;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.TermsOfDelivery
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class TermsOfDeliveryActivity : BaseSelectableListActivity<TermsOfDeliveryViewModel, SelectableFeedItemViewModel<TermsOfDeliveryEntity>>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // Registered under the same closed generic type,
            // SelectableFeedItemViewModel<TermsOfDeliveryEntity>, that the base is given as its
            // item type.
            return new TemplateSelector()
                .AddElement<SelectableFeedItemViewModel<TermsOfDeliveryEntity>, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }
    }
}
