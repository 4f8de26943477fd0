using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// The basket tab: a page of the main activity's pager and the host of the screens opened from
    /// the basket. Its list, share and delete actions are bound in the layout.
    /// </summary>
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.viewpager,
        ActivityHostViewModelType = typeof(MainViewModel),
        Title = nameof(BasketFragment))]
    [Register(nameof(BasketFragment))]
    public class BasketFragment : BaseFragmentTitled<BasketViewModel>
    {
        public BasketFragment() : base(Resource.Layout.fragment_basket)
        {
            IsTab = true;
        }
    }
}
