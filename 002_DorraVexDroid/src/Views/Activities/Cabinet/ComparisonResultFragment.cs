/*
 * Shows the comparison picture as a fragment inside the main activity. It has the same five
 * container registrations as the comparison list, one per tab host fragment, so it opens in
 * whichever tab is already showing the comparison. Every registration adds it to the back stack,
 * so going back returns to the comparison.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet.Comparison;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// The comparison's picture, opened from the comparison in the same tab; the picture and the
    /// share button are bound in the layout.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_basket_container, true, typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_home_container, true, typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_menu_container, true, typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_user_container, true, typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_mortgage_container, true, typeof(MortgageMainFragment))]
    public class ComparisonResultFragment : BaseFragmentTitled<ComparisonResultViewModel>
    {
        /// <summary>
        /// Only the layout id goes to the base; all of the content comes from the layout's
        /// bindings.
        /// </summary>
        public ComparisonResultFragment() : base(Resource.Layout.fragment_comparison_result)
        {
        }
    }
}
