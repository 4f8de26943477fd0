/*
 * A portrait-only picker for developers. The base handles the list, the selection and the
 * toolbar's reset item; this class supplies the row template and the reset action.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Developers
{
	[Activity(
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class SelectDevelopersActivity : ResettableSelectableListActivity<SelectDevelopersViewModel, SelectableDeveloperItemViewModel>
	{
		protected override TemplateSelector GetTemplateSelector()
		{
			// Developer rows reuse the generic selectable row layout and view holder.
			return new TemplateSelector()
				.AddElement<SelectableDeveloperItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
		}

		/// <summary>
		/// The base calls this when the toolbar's reset item is tapped.
		/// </summary>
		protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
	}
}
