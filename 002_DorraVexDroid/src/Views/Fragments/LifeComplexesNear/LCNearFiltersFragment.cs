/*
 * Sets up the three lists of the near-complexes filter screen once the base class has created the
 * view: room counters, chosen developers and extra filters. Each list gets its own bindable
 * adapter over the fragment's binding context. It also gets a template selector that maps one item
 * view-model type to a view holder and a row layout, so an item of any other type has no
 * registered template.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.LifeComplexNear;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.LifeComplexesNear
{
	/// <summary>
	/// The filters of the complexes near, opened over their map in the same host. The room
	/// counters and the chosen developers and options use the filter screens' rows.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_menu_container, true, typeof(SideMenuFragment))]
	public class LCNearFiltersFragment : BaseFragmentTitled<LCNearFiltersViewModel>
	{
		public LCNearFiltersFragment()
			: base(Resource.Layout.fragment_lc_near_filters)
		{
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			// The cast throws if BindingContext is not an Android binding context; the one cast
			// value is shared by all three adapters.
			var bindingContext = (IMvxAndroidBindingContext)BindingContext;

			var roomAmountRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.room_amount_recycler);
			roomAmountRecycler.Adapter = new RecycleViewBindableAdapter(bindingContext);
			roomAmountRecycler.ItemTemplateSelector = new TemplateSelector()
				.AddElement<RoomCounterItemViewModel, RoomCounterItemViewHolder>(Resource.Layout.collectionitemgrid);

			var developersRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.building_developer_recycler);
			developersRecycler.Adapter = new RecycleViewBindableAdapter(bindingContext);
			// Developers and extra filters share SearchFilterRemovableItemViewHolder but not the
			// row layout: this list uses fragment_filter_selection_list_item_removable, while the
			// extra filters use searchfilterremovableitem.
			developersRecycler.ItemTemplateSelector = new TemplateSelector()
				.AddElement<SearchFilterDeveloperItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.fragment_filter_selection_list_item_removable);

			var moreFiltersRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.more_filters_recycler);
			moreFiltersRecycler.Adapter = new RecycleViewBindableAdapter(bindingContext);
			moreFiltersRecycler.ItemTemplateSelector = new TemplateSelector()
				.AddElement<SearchFilterMoreFilterItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.searchfilterremovableitem);
		}
	}
}
