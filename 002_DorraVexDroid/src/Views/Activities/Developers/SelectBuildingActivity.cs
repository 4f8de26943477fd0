/*
 * Lets the user pick a building from a selectable list. The base list activity supplies the
 * behaviour, and this class only maps building items to the selectable feed row layout.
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
	public class SelectBuildingActivity : BaseSelectableListActivity<SelectBuildingViewModel, BuildingItemViewModel>
	{
		/// <summary>
		/// Each BuildingItemViewModel row is drawn by SelectableFeedItemViewHolder.
		/// </summary>
		protected override TemplateSelector GetTemplateSelector()
		{
			return new TemplateSelector()
				.AddElement<BuildingItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
		}
	}
}
