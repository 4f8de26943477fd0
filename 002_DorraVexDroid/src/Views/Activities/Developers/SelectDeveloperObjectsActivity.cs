/*
 * Holds two portrait activities for developer objects. One is a selectable list of life complexes
 * whose object items use the shared selectable feed row. The other is a search screen over objects
 * that inflates the developer objects layout.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.DroidX.RecyclerView;
using DorraVex.Core.Helpers;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Developers
{
	[Activity(
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class SelectDeveloperLifeComplexActivity : BaseSelectableListActivity<SelectDeveloperLifeComplexViewModel, ObjectItemViewModel>
	{
		/// <summary>
		/// ObjectItemViewModel rows reuse the same selectable feed layout and view holder as the
		/// building picker.
		/// </summary>
		protected override TemplateSelector GetTemplateSelector()
		{
			return new TemplateSelector()
				.AddElement<ObjectItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
		}
	}
}

namespace DorraVex.Droid.Views.Activities.Developers
{
	[Activity(
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class ObjectsActivity : BaseSearchActivity<ObjectsViewModel>
	{
		/// <summary>
		/// Search behaviour comes from BaseSearchActivity, and this class only supplies the layout.
		/// </summary>
		public ObjectsActivity() : base(Resource.Layout.developer_objects_layout)
		{
		}
	}
}
