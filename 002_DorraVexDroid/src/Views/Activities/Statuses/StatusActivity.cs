/*
 * Lists statuses for selection on the resettable list base. This class names the row type and its
 * holder and passes reset on to the view model.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Statuses;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Statuses
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class StatusActivity : ResettableSelectableListActivity<StatusViewModel, StatusItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            // Rows use SelectableStatusItemViewHolder with the item_status layout.
            return new TemplateSelector()
                .AddElement<StatusItemViewModel, SelectableStatusItemViewHolder>(Resource.Layout.item_status);
        }

        /// <summary>
        /// The base's reset hook runs the view model's ResetCommand.
        /// </summary>
        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
