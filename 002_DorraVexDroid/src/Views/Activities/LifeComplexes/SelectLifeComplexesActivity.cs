/*
 * A portrait-only picker for residential complexes, built on the selectable list base, which
 * handles the list and the selection. Unlike the developer picker, it has no toolbar reset item.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.LifeComplexes;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.LifeComplexes
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectLifeComplexesActivity : BaseSelectableListActivity<SelectLifeComplexesViewModel, LifeComplexItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // Complex rows share the generic selectable row layout and view holder with the city
            // and developer pickers.
            return new TemplateSelector()
                .AddElement<LifeComplexItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }
    }
}
