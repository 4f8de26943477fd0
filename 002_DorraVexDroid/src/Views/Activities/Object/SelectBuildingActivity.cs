/*
 * Fragment that shows SelectBuildingViewModel with the fragment_activity_select_building layout
 * and has no code of its own beyond that layout choice.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Activities.Object
{
    /// <summary>
    /// Five presentation attributes let the fragment open in the home, cabinet, basket, mortgage or
    /// side-menu host, each in that host's own content frame. The true argument adds it to the back
    /// stack in every case.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_home_frame, true, fragmentHostViewType: typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_basket_frame, true, fragmentHostViewType: typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_mortgage_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    public class SelectBuildingActivity : BaseFragmentTitled<SelectBuildingViewModel>
    {
        public SelectBuildingActivity() : base(Resource.Layout.fragment_activity_select_building)
        {
        }
    }
}
