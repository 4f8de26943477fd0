using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Object
{
    /// <summary>
    /// The construction progress by month, or the photos of a finishing. Opened from the object
    /// and flat pages, so it is registered for every host frame of the object page.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_home_frame, true, fragmentHostViewType: typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_basket_frame, true, fragmentHostViewType: typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_mortgage_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    public class ObjectPhotosFragment : BaseFragmentTitled<ObjectPhotosViewModel>
    {
        public ObjectPhotosFragment() : base(Resource.Layout.fragment_object_photos)
        {
        }
    }
}
