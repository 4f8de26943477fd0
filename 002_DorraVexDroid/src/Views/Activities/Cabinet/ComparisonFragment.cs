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
    /// The flats kept for comparison, opened from the cabinet or a complex card inside whichever
    /// tab asked for it; the list and the compare and delete buttons are bound in the layout.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_basket_container, true, typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_home_container, true, typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_menu_container, true, typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_user_container, true, typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_mortgage_container, true, typeof(MortgageMainFragment))]
    public class ComparisonFragment : BaseFragmentTitled<ComparisonViewModel>
    {
        public ComparisonFragment() : base(Resource.Layout.fragment_comparison)
        {
        }
    }
}
