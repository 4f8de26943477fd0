/*
 * Declares the notification page of the quick tour. It supplies its own vector image and the
 * shared layout's view ids to QuickTourFragmentBase, which loads the image and binds the texts.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.QuickTour;

namespace DorraVex.Droid.Views.Fragments.QuickTourFragments
{
    /// <summary>
    /// The presenter adds this fragment as a page of vp_quick_tour under QuickTourViewModel. The
    /// class name is used both as the page title and as the registered Java name.
    /// </summary>
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.vp_quick_tour, ActivityHostViewModelType = typeof(QuickTourViewModel), Title = nameof(NotificationQuickTourFragmnent))]
    [Android.Runtime.Register(nameof(NotificationQuickTourFragmnent))]
    public class NotificationQuickTourFragmnent : QuickTourFragmentBase<NotificationQuickTourViewModel>
    {
        public NotificationQuickTourFragmnent() : base(Resource.Layout.fragment_quick_tour_base)
        {
        }
        
        public override int ImageResourceId => Resource.Drawable.vector_quick_tour_notofocation;
        public override int ImageViewId => Resource.Id.iv_image;
        public override int TitleTextViewId => Resource.Id.tv_description_top;
        public override int DesctiptionTextViewId => Resource.Id.tv_description;
    }
}
