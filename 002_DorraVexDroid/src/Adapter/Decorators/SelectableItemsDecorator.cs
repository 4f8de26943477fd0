/*
 * Gives every grid cell except the first a negative left offset equal to the floor-section spacing
 * dimension. Each cell is pulled left over its neighbour by that many pixels.
 */
using Android.Graphics;
using Android.Views;
using DorraVex.Droid.Adapter.TemplateSelectors;
using AndroidX.RecyclerView.Widget;

namespace DorraVex.Droid.Adapter.Decorators
{
    public class SelectableItemsDecorator : RecyclerView.ItemDecoration
    {
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);

            // Position 0 keeps the default offsets, since nothing sits to its left.
            if (parent.GetChildLayoutPosition(view) == 0)
                return;

            var spaceBetweenCells = -view.Context.Resources.GetDimensionPixelSize(Resource.Dimension.grid_space_floor_section);
            outRect.Left = spaceBetweenCells;
        }
    }
}
