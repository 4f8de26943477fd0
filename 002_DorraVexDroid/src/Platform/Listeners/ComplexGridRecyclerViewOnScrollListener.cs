/*
 * Keeps the inner lists of a parent RecyclerView's rows in step. When one inner list scrolls,
 * every other visible row's list is scrolled by the same dx and dy, and Scrolled receives dx.
 * Before scrolling each list, the listener removes itself from that list and adds itself back
 * afterwards, so the forwarded scroll does not re-enter OnScrolled.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;

namespace DorraVex.Droid.Platform.Listeners
{
    public class ComplexGridRecyclerViewOnScrollListener : RecyclerView.OnScrollListener
    {
        private readonly RecyclerView parentRecyclerView;
        public Action<int> Scrolled;

        public ComplexGridRecyclerViewOnScrollListener(RecyclerView parentRecyclerView)
        {
            this.parentRecyclerView = parentRecyclerView;
        }
        
        /// <summary>
        /// Handle constructor used by the Android runtime; it does not set parentRecyclerView.
        /// </summary>
        public ComplexGridRecyclerViewOnScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            if (dy == int.MinValue) return;
            var childCount = parentRecyclerView.ChildCount;
            for (var i = 0; i < childCount; i++)
            {
                var childView = parentRecyclerView.GetChildAt(i);
                // Skips empty slots and the row that contains the list being scrolled, identified
                // as that list's parent.
                if (childView == null || childView == recyclerView.Parent) continue;
                var childRecyclerView = childView.FindViewById<RecyclerView>(Resource.Id.day_table_week_day_name);
                childRecyclerView.RemoveOnScrollListener(this);
                childRecyclerView.ScrollBy(dx, dy);
                childRecyclerView.AddOnScrollListener(this);
            }

            // Raised once per scroll event of the source list, after all other rows have been
            // moved.
            Scrolled?.Invoke(dx);
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
        }
    }
}
