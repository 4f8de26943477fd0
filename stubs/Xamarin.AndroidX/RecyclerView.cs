// Stand-in for AndroidX.RecyclerView.Widget (Xamarin.AndroidX.RecyclerView): declarations only,
// for the Droid code's compile; nothing here runs.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class PagerSnapHelper : Java.Lang.Object
    {
        public void AttachToRecyclerView(RecyclerView recyclerView) { }
    }

    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Adapter GetAdapter() => null;
        /// <summary>
        /// GetAdapter and GetLayoutManager give null even after SetLayoutManager, which keeps
        /// nothing; AndroidX returns the adapter and layout manager that were set.
        /// </summary>
        public virtual LayoutManager GetLayoutManager() => null;
        public virtual void SetLayoutManager(LayoutManager layout) { }
        public virtual void AddItemDecoration(ItemDecoration decor) { }
        public virtual void AddOnScrollListener(OnScrollListener listener) { }
        public virtual void RemoveOnScrollListener(OnScrollListener listener) { }
        public virtual void ScrollToPosition(int position) { }
        public virtual void SetRecycledViewPool(RecycledViewPool pool) { }
        public virtual void ScrollBy(int x, int y) { }
        public virtual int GetChildLayoutPosition(View child) => 0;
        public bool LayoutFrozen { get; set; }

        public abstract class Adapter : Java.Lang.Object
        {
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public void NotifyDataSetChanged() { }
            public void NotifyItemMoved(int fromPosition, int toPosition) { }
            public void NotifyItemRangeChanged(int positionStart, int itemCount) { }
            public void NotifyItemRangeInserted(int positionStart, int itemCount) { }
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) { }
            public void SetStateRestorationPolicy(StateRestorationPolicy strategy) { }

            public sealed class StateRestorationPolicy : Java.Lang.Object
            {
                public static StateRestorationPolicy PreventWhenEmpty => null;
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            /// <summary>
            /// ItemView is never assigned, so it stays null whatever view the constructor gets;
            /// AndroidX stores that view and throws IllegalArgumentException on null.
            /// </summary>
            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            public virtual int ItemCount => 0;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            protected OnScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public class RecycledViewPool : Java.Lang.Object
        {
            public virtual void SetMaxRecycledViews(int viewType, int max) { }
        }

        public class State : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public LinearLayoutManager(Context context) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
        public virtual int FindLastVisibleItemPosition() => 0;
        public virtual int FindLastCompletelyVisibleItemPosition() => 0;
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// Both constructors drop spanCount, so SpanCount reads 0 until it is set; AndroidX starts
        /// it at the given count.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context) { }
        public virtual int SpanCount { get; set; }
    }

    public class StaggeredGridLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int GapHandlingMoveItemsBetweenSpans = 2;
        public StaggeredGridLayoutManager(int spanCount, int orientation) { }
        public virtual int GapStrategy { get; set; }
        public virtual int SpanCount { get; set; }
        public virtual int Orientation { get; set; }
    }
}
