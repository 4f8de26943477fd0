/*
 * Side menu page presented inside the view pager of the activity that hosts MainViewModel. It is
 * bound to SideMenuViewModel and inflates the SideMenuFragment layout.
 */
using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments
{
    [Register(nameof(SideMenuFragment))]
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.viewpager,
        Title = nameof(SideMenuFragment),
        ActivityHostViewModelType = typeof(MainViewModel))]
    public class SideMenuFragment : BaseFragmentTitled<SideMenuViewModel>
    {
        private CustomRecyclerView recyclerView;

        public SideMenuFragment()
            : base(Resource.Layout.SideMenuFragment)
        {
            // Flags the fragment as a tab for the titled base fragment.
            IsTab = true;
        }
    }
}
