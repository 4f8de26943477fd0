using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// One deal opened from the deal list, inside the cabinet tab; its blocks, lists and actions
    /// are bound in the layout, and the toolbar's subtitle shows the deal's status.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    public class DealFragment : BaseFragmentTitled<DealViewModel>
    {
        public DealFragment() : base(Resource.Layout.fragment_deal)
        {
            HasSubtitleTextView = true;
        }
    }
}
