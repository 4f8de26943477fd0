/*
 * View helpers for clipping a view to rounded corners and for listing the view models behind the
 * pages of a ViewPager's caching adapter.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using DorraVex.Droid.Platform.Providers;
using System.Collections.Generic;
using System.Linq;

namespace DorraVex.Droid.Extensions
{
    public static class ViewExtensions
    {
        public static void SetRoundedCorners(this View layout, float radiusPx)
        {
            // The callback builds the rounded rectangle from the view's measured width and height,
            // so the radius is in pixels, not dp.
            layout.OutlineProvider = new OutlineProvider(
                (view, outline) => outline.SetRoundRect(0, 0, view.MeasuredWidth, view.MeasuredHeight, radiusPx));
            layout.ClipToOutline = true;
        }

        /// <summary>
        /// Requires a MvxCachingFragmentStatePagerAdapter; pages whose request carries no view
        /// model instance, or one of another type, come out as null.
        /// </summary>
        public static IEnumerable<TViewModel> Items<TViewModel>(this ViewPager viewPager) where TViewModel : class
            => (viewPager.Adapter as MvxCachingFragmentStatePagerAdapter)!.FragmentsInfo
                .Select(x => (x.Request as MvxViewModelInstanceRequest)?.ViewModelInstance as TViewModel);
    }
}
