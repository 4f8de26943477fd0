using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Core.ViewModels.MortgageCalculator;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.MortgageCalculator
{
    /// <summary>
    /// The calculator's input page. It has the hosts of MortgageCalculatorResultFragment, so the
    /// result opens where the calculator is: in a tab, or in the login activity's
    /// fragment_container when the calculator is opened before sign-in. The fields, bank, program
    /// and early payments are bound in the layout.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(LoginViewModel), Resource.Id.fragment_container, false, ActivityHostViewModelType = typeof(LoginViewModel), AddToBackStack = true)]
    [MvxFragmentPresentation(typeof(LoginByEmailViewModel), Resource.Id.fragment_container, false, ActivityHostViewModelType = typeof(LoginByEmailViewModel))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(CabinetFragment))]
    public class MortgageCalculatorFragment : BaseFragmentTitled<MortgageCalculatorViewModel>
    {
        public MortgageCalculatorFragment() : base(Resource.Layout.fragment_mortgage_calculator)
        {
        }
    }
}
