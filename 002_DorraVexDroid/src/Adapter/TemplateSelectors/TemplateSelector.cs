using System;
using System.Collections.Generic;
using MvvmCross.DroidX.RecyclerView;

namespace DorraVex.Droid.Adapter.TemplateSelectors
{
    /// <summary>
    /// Maps item view model types to a layout and a view holder type. The view type of an item is
    /// its layout id, so adapters inflate the view type directly.
    /// </summary>
    public class TemplateSelector : ITemplateSelector
    {
        private readonly Dictionary<Type, int> _layoutIdsByItemType = new Dictionary<Type, int>();
        private readonly Dictionary<int, Type> _viewHolderTypesByLayoutId = new Dictionary<int, Type>();

        /// <summary>
        /// Layout of items whose type was not added.
        /// </summary>
        public int ItemTemplateId { get; set; }

        /// <summary>
        /// Items of TItem, or of a type derived from it, are inflated from layoutId and shown by
        /// TViewHolder, which needs a (View, IMvxAndroidBindingContext) constructor.
        /// </summary>
        public TemplateSelector AddElement<TItem, TViewHolder>(int layoutId)
            where TViewHolder : MvxRecyclerViewHolder
        {
            _layoutIdsByItemType[typeof(TItem)] = layoutId;
            _viewHolderTypesByLayoutId[layoutId] = typeof(TViewHolder);

            return this;
        }

        /// <summary>
        /// The item's own type is looked up first, then its base types.
        /// </summary>
        public int GetItemViewType(object forItemObject)
        {
            for (var type = forItemObject?.GetType(); type != null; type = type.BaseType)
            {
                if (_layoutIdsByItemType.TryGetValue(type, out var layoutId))
                {
                    return layoutId;
                }
            }

            return ItemTemplateId;
        }

        public int GetItemLayoutId(int fromViewType) => fromViewType;

        public Type GetItemViewHolderType(int templateId)
            => _viewHolderTypesByLayoutId.TryGetValue(templateId, out var viewHolderType)
                ? viewHolderType
                : typeof(MvxRecyclerViewHolder);
    }
}
