/*
 * Shows the city list as a portrait-only selection screen. Its base runs the list and the
 * selection; this class only supplies the row template.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Cities;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Cities
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectCityActivity : BaseSelectableListActivity<SelectCityViewModel, CityItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // City rows use the shared selectable row layout and view holder.
            return new TemplateSelector()
                .AddElement<CityItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }
    }
}
