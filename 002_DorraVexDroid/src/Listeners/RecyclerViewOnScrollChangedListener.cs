/*
 * Adapts a RecyclerView scroll listener to a delegate that receives the view plus the horizontal
 * and vertical scroll deltas.
 */
using AndroidX.RecyclerView.Widget;
using System;

namespace DorraVex.Droid.Listeners
{
    public class RecyclerViewOnScrollChangedListener : RecyclerView.OnScrollListener
    {
        private readonly Action<RecyclerView, int, int> onScrolled;

        public RecyclerViewOnScrollChangedListener(Action<RecyclerView, int, int> onScrolled)
        {
            this.onScrolled = onScrolled;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            // A null delegate is allowed; the base handler still runs before it.
            onScrolled?.Invoke(recyclerView, dx, dy);
        }
    }
}
