/*
 * Lists every mortgage offer in a recycler view whose items and adapter come from the layout and
 * its bindings. The presenter can place it in any of five main-screen containers. The only code
 * step after the base view setup sets the adapter's state restoration policy to PreventWhenEmpty.
 * With that policy, RecyclerView holds back restoring the saved scroll position until the adapter
 * has items.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.MortgageSelection;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.MortgageSelection
{
    /// <summary>
    /// One presentation entry per host container lets the same fragment open from home, the side
    /// menu, the cabinet, the mortgage section or the basket.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.basket_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(DorraVex.Droid.Views.Activities.Cabinet.BasketFragment))]
    public class AllMortgageOffersFragment : BaseFragmentTitled<AllMortgageOffersViewModel>
    {
        public AllMortgageOffersFragment() : base(Resource.Layout.fragment_all_mortgage_offers)
        {
            HasSubtitleTextView = true;
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {   
            // The base call must come first. The adapter fetched below is read from the view
            // hierarchy that this call has already been given.
            base.DoOnViewCreated(view, savedInstanceState);
            
            // фиксим белый экран, вплоть до оборота
            view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.allOffersRecyclerView).GetAdapter().SetStateRestorationPolicy(RecyclerView.Adapter.StateRestorationPolicy.PreventWhenEmpty);
        }
    }
}
