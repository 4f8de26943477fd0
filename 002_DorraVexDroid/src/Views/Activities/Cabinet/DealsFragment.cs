using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// The deals of one stage opened from the cabinet; the filters, sort, client search and list
    /// are bound in the layout, and the toolbar's subtitle shows the period.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    public class DealsFragment : BaseFragmentTitled<DealsViewModel>
    {
        public DealsFragment() : base(Resource.Layout.fragment_deals)
        {
            HasSubtitleTextView = true;
        }
    }
}
