/*
 * Shows the developer section as tabs inside the side-menu content frame. The tabbed base asks
 * FragmentCreator for one fragment per page view model and picks the fragment class from the page
 * type.
 */
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Developers;
using View = Android.Views.View;

namespace DorraVex.Droid.Views.Activities.Developers
{
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.content_frame, true,
		fragmentHostViewType: typeof(SideMenuFragment))]
	[Android.Runtime.Register("DeveloperFragment")]
	public class DeveloperFragment : BaseTabsFragment<DeveloperViewModel>
	{
		public DeveloperFragment() : base(Resource.Layout.developer_fragment_layout)
		{
		}

		/// <summary>
		/// The tab adapter uses the child fragment manager, so the tab pages are owned by this
		/// fragment rather than by its host.
		/// </summary>
		protected override FragmentManager AdapterFragmentManager => ChildFragmentManager;

		protected override Fragment FragmentCreator(int position, IMvxViewModel vm)
		{
			// Each page view model must implement IDeveloperPageViewModel, because the cast result
			// is used directly to read the page type.
			var type = (vm as IDeveloperPageViewModel).Type;
			switch (type)
			{
				case PageType.SpecialOffers:
					return new DeveloperSpecialOffersFragment();
				case PageType.Booking:
					return new DeveloperBookingFragment();
				case PageType.DealsMaking:
					return new DeveloperTradeInformationFragment();
				case PageType.Objects:
					return new DeveloperObjectsFragment();
			}
			// Any page type not matched above falls back to the special offers fragment.
			return new DeveloperSpecialOffersFragment();
		}
	}
}
