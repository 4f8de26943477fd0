// Stand-in for AndroidX.ViewPager.Widget (Xamarin.AndroidX.ViewPager): declarations only, for the
// Droid code's compile; nothing here runs.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual PagerAdapter Adapter { get; set; }
        public virtual int CurrentItem { get; set; }
        /// <summary>
        /// SetCurrentItem ignores its arguments, so CurrentItem keeps its last set value and
        /// PageSelected is never raised; ViewPager moves to that page.
        /// </summary>
        public virtual void SetCurrentItem(int item, bool smoothScroll) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        public class PageSelectedEventArgs : EventArgs
        {
            public int Position => 0;
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public int Position => 0;
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionNone = -2;
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => 0;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual void NotifyDataSetChanged() { }
    }
}
