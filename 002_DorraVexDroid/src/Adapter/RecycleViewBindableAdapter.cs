using System;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.Extensions;
using DorraVex.Droid.Adapter.TemplateSelectors;

namespace DorraVex.Droid.Adapter
{
    /// <summary>
    /// Recycler adapter whose view holders are the types the template selector names for each
    /// layout, so every row type keeps its own view code. A tap runs ItemClick with the row's item.
    /// </summary>
    public class RecycleViewBindableAdapter : MvxRecyclerAdapter
    {
        public delegate void TuneHolderDelegate(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position);

        /// <summary>
        /// Runs after a row is bound, for changes a binding cannot make.
        /// </summary>
        public TuneHolderDelegate TuneHolderOnBind { get; set; }

        public RecycleViewBindableAdapter(IMvxBindingContext bindingContext)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
        }

        public RecycleViewBindableAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemTemplateSelector = ItemTemplateSelector as ITemplateSelector;

            if (itemTemplateSelector.IsNull())
                throw new Exception("ItemTemplateSelector must implement ITemplateSelector");

            // Each row gets its own binding context, so its DataContext is its item.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = bindingContext.BindingInflate(itemTemplateSelector.GetItemLayoutId(viewType), parent, false);

            var viewHolder = Activator.CreateInstance(itemTemplateSelector.GetItemViewHolderType(viewType), view, bindingContext) as MvxRecyclerViewHolder;
            viewHolder.ThrowIfNull(nameof(viewHolder));

            // DataContext is read at click time, so a recycled row passes the item it shows now.
            viewHolder.Click += (o, e) =>
            {
                if (ItemClick?.CanExecute(viewHolder.DataContext) == true)
                {
                    ItemClick.Execute(viewHolder.DataContext);
                }
            };

            return viewHolder;
        }

        public override void OnBindViewHolder(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            TuneHolderOnBind?.Invoke(holder, position);
        }
    }
}
