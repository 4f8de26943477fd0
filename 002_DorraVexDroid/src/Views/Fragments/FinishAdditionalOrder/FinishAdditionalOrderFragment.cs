/*
 * Sets up the screen that finishes an additional order. Apart from the base fragment setup, the
 * only work done here is giving the finishing list a horizontal layout, so its items scroll
 * sideways instead of stacking.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;

using AndroidX.RecyclerView.Widget;

using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;

using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.FinishAdditionalOrder
{
	/// <summary>
	/// There is one presentation attribute per host tab container, so the screen opens inside
	/// whichever of the five hosts is in use and is added to the back stack. Register sets the
	/// Java-side class name to the C# type name.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_basket_container, true, typeof(BasketFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_home_container, true, typeof(HomeFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_menu_container, true, typeof(SideMenuFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_user_container, true, typeof(CabinetFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_mortgage_container, true, typeof(MortgageMainFragment))]
	[Register(nameof(FinishAdditionalOrderFragment))]
	public class FinishAdditionalOrderFragment : BaseFragmentTitled<FinishAdditionalOrderViewModel>
	{
		private MvxRecyclerView finishingRecycler;

		public FinishAdditionalOrderFragment()
			: base(Resource.Layout.fragment_finish_additional_order)
		{ }

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			// Finishing
			finishingRecycler = view.FindViewById<MvxRecyclerView>(Resource.Id.finishingRecycler);
			// The third argument, false, keeps normal order, with the first item at the left edge.
			finishingRecycler.SetLayoutManager(new LinearLayoutManager(view.Context, LinearLayoutManager.Horizontal, false));
		}
	}
}
