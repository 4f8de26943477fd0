/*
 * Shows DeveloperBookingRegulationsViewModel, with a title, in the
 * fragment_developer_information_pdf layout; the only code is the constructor, which passes that
 * layout id to BaseFragmentTitled.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Developers.Information;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Developers
{
    /// <summary>
    /// There is one attribute per host. MvvmCross places the fragment in the home, side-menu,
    /// cabinet or mortgage content frame, depending on which host fragment type is present, and
    /// adds each transaction to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, fragmentHostViewType: typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
    [Register("DeveloperBookingRegulationsFragment")]
    public class DeveloperBookingRegulationsFragment : BaseFragmentTitled<DeveloperBookingRegulationsViewModel>
    {
        public DeveloperBookingRegulationsFragment() : base(Resource.Layout.fragment_developer_information_pdf)
        {
        }
    }
}
