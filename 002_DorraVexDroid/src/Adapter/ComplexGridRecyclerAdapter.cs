/*
 * Builds grid view holders from layout ids and wires each one to the item click command. The
 * floor-plan section layout gets a dedicated holder that receives the shared scroll listener.
 * Every other layout id is mapped by the template selector to a holder type, which is created by
 * reflection. After the base binding, an optional callback can adjust each bound holder.
 */
using System;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Platform.Listeners;
using MvvmCross.DroidX.RecyclerView;
using AndroidX.RecyclerView.Widget;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Core.Extensions;

namespace DorraVex.Droid.Adapter
{
    public class ComplexGridRecyclerAdapter : MvxRecyclerAdapter
    {
        public delegate void TuneHolderDelegate(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position);

        public TuneHolderDelegate TuneHolderOnBind { get; set; }

        /// <summary>
        /// Passed only to floor-plan section holders. The Java-reference constructor leaves it
        /// null.
        /// </summary>
        readonly ComplexGridRecyclerViewOnScrollListener recyclerViewOnScrollListener;

        public ComplexGridRecyclerAdapter(IMvxAndroidBindingContext bindingContext, ComplexGridRecyclerViewOnScrollListener recyclerViewOnScrollListener)
            : base(bindingContext)
        {
            this.recyclerViewOnScrollListener = recyclerViewOnScrollListener;
        }

        public ComplexGridRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The cast gives null when the selector is missing or of another type. Either case
            // throws below, before anything is inflated.
            var itemTemplateSelector = this.ItemTemplateSelector as ITemplateSelector;

            if (itemTemplateSelector.IsNull())
                throw new System.Exception("ItemTemplateSelector must implement ITemplateSelector");

            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            MvxRecyclerViewHolder viewHolder = null;
            // viewType is the layout resource id itself, so it is inflated directly and also picks
            // the holder type.
            var view = bindingContext.BindingInflate(viewType, parent, false);
            if (viewType == Resource.Layout.cell_complex_grid_section_floor_plan_item)
            {
                viewHolder = new ComplexGridFloorSectionItemViewHolder(view, bindingContext, recyclerViewOnScrollListener);
            }
            else
            {
                var viewHolderType = itemTemplateSelector.GetItemViewHolderType(viewType);
                // The holder type needs a constructor taking (View, binding context), and the
                // result must be an MvxRecyclerViewHolder, or ThrowIfNull fails.
                viewHolder = Activator.CreateInstance(viewHolderType, view, bindingContext) as MvxRecyclerViewHolder;

                viewHolder.ThrowIfNull(nameof(viewHolder));
            }

            // DataContext is read when the click happens, not when the handler is attached. A
            // recycled holder therefore sends the item it currently shows.
            viewHolder.Click += (o, e) =>
            {
                this.ItemClick?.Execute(viewHolder.DataContext);
            };

            return viewHolder;
        }

        public override void OnBindViewHolder(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            // This runs after the base binding, so the callback sees the holder with its new data
            // context.
            TuneHolderOnBind?.Invoke(holder, position);
        }
    }
}
