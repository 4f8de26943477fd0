/*
 * Exposes a card's nested recycler list and the count of its visible recycled views.
 */
using AndroidX.RecyclerView.Widget;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public interface INestedCardViewHolder
    {
        int RecycledViewsVisibleCount { get; }
        RecyclerView NestedRecyclerView { get; }
    }
}
