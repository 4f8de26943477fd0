/*
 * Fragment that shows BlackAgentListViewModel with the fragment_black_agent_list layout. The
 * presentation attribute places it in the global content frame of the side-menu host under
 * MainViewModel and adds it to the back stack.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Activities.Interaction
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    public class BlackAgentListFragment : BaseFragmentTitled<BlackAgentListViewModel>
    {
        public BlackAgentListFragment() : base(Resource.Layout.fragment_black_agent_list)
        {
        }
    }
}
