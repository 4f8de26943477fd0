using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace DorraVex.Droid.Views.Controls
{
    /// <summary>
    /// Pager whose pages change only from code (CurrentItem), not by a swipe, unless paging is
    /// enabled.
    /// </summary>
    public class NonSwipeableViewPager : ViewPager
    {
        private bool _pagingEnabled;

        public NonSwipeableViewPager(Context context) : base(context)
        {
        }

        public NonSwipeableViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected NonSwipeableViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void SetPagingEnabled(bool enabled)
        {
            _pagingEnabled = enabled;
        }

        public override bool OnTouchEvent(MotionEvent e)
            => _pagingEnabled && base.OnTouchEvent(e);

        public override bool OnInterceptTouchEvent(MotionEvent ev)
            => _pagingEnabled && base.OnInterceptTouchEvent(ev);
    }
}
