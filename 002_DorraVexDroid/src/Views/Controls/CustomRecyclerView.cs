using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.DroidX.RecyclerView;

namespace DorraVex.Droid.Views.Controls
{
    /// <summary>
    /// Bindable list for the lists that sit inside a scrolling parent (a card, a scroll view or
    /// another list): it does not take part in nested scrolling, so a drag over it scrolls the
    /// parent as one.
    /// </summary>
    public class CustomRecyclerView : MvxRecyclerView
    {
        public CustomRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CustomRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected CustomRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private void Initialize()
        {
            NestedScrollingEnabled = false;
        }
    }
}
