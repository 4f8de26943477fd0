/*
 * Lists the extra search filters for selection on the resettable list base. This class only names
 * the row type, says how to draw it and passes reset on to the view model.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.MoreFilters;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.MoreFilters
{
    /// <summary>
    /// Portrait only; no layout is passed here, so the base list activity supplies it.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectMoreFiltersActivity : ResettableSelectableListActivity<SelectMoreFiltersViewModel, SelectableMoreFilterItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<SelectableMoreFilterItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        /// <summary>
        /// The base's reset hook runs the view model's ResetCommand.
        /// </summary>
        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
