/*
 * Wraps an MvvmCross item list with an optional header row and footer row. The adapter shifts
 * every item position by one when a header is used, in counting, view types, binding and change
 * notifications. Header and footer holders bind to the adapter's own data context, while item
 * holders bind to their items. A bindable mode creates card holders through a template selector
 * and shares one recycled-view pool across their nested lists. When built with a refreshing view
 * model, reading items near the end runs its load-more command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using DorraVex.Droid.Adapter.TemplateSelectors;
using MvvmCross.DroidX.RecyclerView;
using DorraVex.Core.ViewModels.Abstractions;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Binding.Extensions;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.Extensions;

namespace DorraVex.Droid.Adapter
{
    public class HeaderFooterAdapter : MvxRecyclerAdapter
    {
        public delegate void TuneHolderDelegate(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position);

        protected class HeaderViewHolder : MvxRecyclerViewHolder
        {
            public HeaderViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
            {
            }
        }

        protected class FooterViewHolder : MvxRecyclerViewHolder
        {
            public FooterViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
            {
            }
        }

        private RecyclerView.RecycledViewPool viewPool;
        /// <summary>
        /// Per view type, the running total of visible nested rows over every nested holder created
        /// so far. It sizes the shared pool.
        /// </summary>
        private readonly Dictionary<int, int> maxRecycledViewsCount = new Dictionary<int, int>();
        private int headerLayout;
        private int footerLayout;
        /// <summary>
        /// Reading any of the last two item positions starts loading more.
        /// </summary>
        private const int LoadMoreOffset = 2;

        /// <summary>
        /// Created lazily on first use, then shared by all nested lists this adapter creates.
        /// </summary>
        private RecyclerView.RecycledViewPool ViewPool =>
            viewPool ?? (viewPool = new RecyclerView.RecycledViewPool());

        private RefreshViewModel vm;

        public bool IsBindable { get; set; }
        public bool UseHeader { get; set; }
        public bool UseFooter { get; set; }
        public bool ShowFooterWhenEmpty { get; set; } = true;
        public bool ShowHeaderWhenEmpty { get; set; } = true;

        public Action<global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, int> ItemViewHolderBinder { get; set; }
        public Func<ViewGroup, int, global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder> ItemViewHolderCreator { get; set; }
        public TuneHolderDelegate TuneHolderOnBind { get; set; }

        /// <summary>
        /// Negative values are ignored. Any value of zero or more turns the header on, and it
        /// cannot be turned off through this setter.
        /// </summary>
        public int HeaderLayout
        {
            get => headerLayout;
            set
            {
                if (value >= 0)
                {
                    UseHeader = true;
                    headerLayout = value;
                }
            }
        }

        public int FooterLayout
        {
            get => footerLayout;
            set
            {
                if (value >= 0)
                {
                    UseFooter = true;
                    footerLayout = value;
                }
            }
        }

        public Action<MvxRecyclerViewHolder> TuneHeaderView { get; set; }
        public Action<MvxRecyclerViewHolder> TuneFooterView { get; set; }

        /// <summary>
        /// The default of -1 means no header or footer.
        /// </summary>
        public HeaderFooterAdapter(IMvxBindingContext bindingContext,
            int headerLayout = -1,
            int footerLayout = -1) : this(bindingContext)
        {
            if (headerLayout > -1)
            {
                HeaderLayout = headerLayout;
            }

            if (footerLayout > -1)
            {
                FooterLayout = footerLayout;
            }

        }

        protected virtual bool IsHeaderPosition(int position)
        {
            // When the list is empty and ShowHeaderWhenEmpty is false, position 0 is not a header,
            // matching ItemCount.
            return position == 0 && (ShowHeaderWhenEmpty || ItemsSource.Count() > 0);
        }

        protected virtual bool IsFooterPosition(int position)
        {
            // The footer follows all items plus the header if one is shown. With 3 items and a
            // header, the footer is at position 4.
            return position == ItemsSource.Count() + (UseHeader && (ShowHeaderWhenEmpty || ItemsSource.Count() > 0) ? 1 : 0);
        }

        public HeaderFooterAdapter(IMvxBindingContext bindingContext) : base((IMvxAndroidBindingContext)bindingContext)
        {
        }

        public override int ItemCount
        {
            get
            {
                // With 3 items, header and footer, the count is 5. With no items and
                // ShowHeaderWhenEmpty false, only the footer is counted, giving 1.
                var count = ItemsSource.Count();

                if (count > 0)
                {
                    count += (UseHeader ? 1 : 0);
                    count += (UseFooter ? 1 : 0);
                }
                else
                {
                    if (ShowFooterWhenEmpty)
                    {
                        count += UseFooter ? 1 : 0;
                    }
                    if (ShowHeaderWhenEmpty)
                    {
                        count += UseHeader ? 1 : 0;
                    }
                }
                return count;
            }
        }

        public override int GetItemViewType(int position)
        {
            try
            {
                // Header and footer return their layout ids as view types. OnCreateViewHolder
                // compares against these ids, so an item layout equal to either id would be built
                // as a header or footer.
                if (UseHeader && IsHeaderPosition(position))
                {
                    return HeaderLayout;
                }

                if (UseFooter && IsFooterPosition(position))
                {
                    return FooterLayout;
                }
                // The header row is removed before asking the base for the item's type.
                return base.GetItemViewType(position - (UseHeader ? 1 : 0));
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // A bad position is reported to App Center, then the unshifted position is tried
                // instead.
                Crashes.TrackError(ex);
                return base.GetItemViewType(position);
            }
        }

        public override void NotifyDataSetChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs ev)
        {
            try
            {
                switch (ev.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        // When the first added element is itself a sequence, that sequence is
                        // treated as the batch. The insert starts at its first element's view
                        // position and spans its length.
                        var newItems = ev.NewItems[0] as IEnumerable<object>;
                        if (newItems != null)
                        {
                            var newItem = newItems.FirstOrDefault();
                            var pos = this.GetViewPosition(newItem);
                            NotifyItemRangeInserted(pos, newItems.Count());
                        }
                        else
                        {
                            // Otherwise the event's start index is mapped to a view position,
                            // which includes the header shift.
                            NotifyItemRangeInserted(GetViewPosition(ev.NewStartingIndex), ev.NewItems.Count);
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        // One move is notified per item, with both positions taken from the event indexes.
                        for (var i = 0; i < ev.NewItems.Count; i++)
                        {
                            this.NotifyItemMoved(this.GetViewPosition(ev.OldStartingIndex + i), this.GetViewPosition(ev.NewStartingIndex + i));
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        // Replace and Remove notify a range starting at the mapped index, sized by
                        // the event's item lists.
                        NotifyItemRangeChanged(GetViewPosition(ev.NewStartingIndex), ev.NewItems.Count);
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        NotifyItemRangeRemoved(GetViewPosition(ev.OldStartingIndex), ev.OldItems.Count);
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        // Reset redraws everything, since no positions are given.
                        NotifyDataSetChanged();
                        break;
                }
            }
            catch (Exception exc)
            {
                // Failures are logged as a warning and not rethrown, so a bad event leaves the
                // list possibly stale but running.
                MvvmCross.Binding.MvxBindingLog.Warning(
                    "Exception masked during Adapter RealNotifyDataSetChanged {0}. Are you trying to update your collection from a background task? See http://goo.gl/0nW0L6",
                    exc.ToLongString());
            }
        }

        public override void OnBindViewHolder(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            // Header and footer are bound to the adapter's data context rather than to an item.
            if (UseHeader && holder is HeaderViewHolder)
            {
                ((IMvxRecyclerViewHolder)holder).DataContext = BindingContext.DataContext;
            }
            else if (UseFooter && holder is FooterViewHolder)
            {
                ((IMvxRecyclerViewHolder)holder).DataContext = BindingContext.DataContext;
            }
            else if (ItemViewHolderBinder == null)
            {
                // Item positions are shifted back past the header before the base or custom binder
                // picks the item.
                base.OnBindViewHolder(holder, position - (UseHeader ? 1 : 0));
            }
            else
            {
                ItemViewHolderBinder(holder, position - (UseHeader ? 1 : 0));
            }
            // The tuning callback receives the unshifted adapter position.
            TuneHolderOnBind?.Invoke(holder, position);
        }

        public override global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The footer is checked first, so if header and footer share a layout id, a footer
            // holder is made.
            if (UseFooter && viewType == footerLayout)
            {
                return CreateFooterViewHolder(parent, viewType);
            }

            if (UseHeader && viewType == headerLayout)
            {
                return CreateHeaderViewHolder(parent, viewType);
            }

            if (IsBindable)
            {
                if (!(ItemTemplateSelector is ITemplateSelector))
                {
                    throw new ArgumentException("ItemTemplateSelector must implement ITemplateSelector");
                }

                var bindingContext = new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                var template = (ItemTemplateSelector as ITemplateSelector).GetItemViewHolderType(viewType);
                // The template type must accept (View, binding context) and derive from
                // CardViewHolder, or the null check throws.
                var viewHolder = Activator.CreateInstance(template, bindingContext.BindingInflate(viewType, parent, false), bindingContext) as Droid.Adapter.ViewHolders.CardViewHolder;
                viewHolder.ThrowIfNull(nameof(viewHolder));

                if (viewHolder is Droid.Adapter.ViewHolders.INestedCardViewHolder nestedViewHolder)
                {
                    maxRecycledViewsCount.TryGetValue(viewType, out int currentMax);
                    // Each nested holder adds its visible row count to the pool limit for this
                    // view type. Two holders showing 4 rows each allow 8 recycled views.
                    maxRecycledViewsCount[viewType] = currentMax + nestedViewHolder.RecycledViewsVisibleCount;

                    ViewPool.SetMaxRecycledViews(viewType, maxRecycledViewsCount[viewType]);
                    // Sharing one pool lets nested lists reuse inner holders from one another.
                    nestedViewHolder.NestedRecyclerView.SetRecycledViewPool(ViewPool);
                }
                return viewHolder;
            }

            // Without a bindable mode or a custom creator, the base MvvmCross creation is used.
            if (ItemViewHolderCreator == null)
            {
                return base.OnCreateViewHolder(parent, viewType);
            }

            return ItemViewHolderCreator(parent, viewType);
        }

        /// <summary>
        /// Virtual so subclasses can supply another footer holder. The tuning callback runs once at
        /// creation, not on each bind.
        /// </summary>
        protected virtual global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder CreateFooterViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var viewHolder = new FooterViewHolder(bindingContext.BindingInflate(viewType, parent, false), bindingContext);
            TuneFooterView?.Invoke(viewHolder);
            return viewHolder;
        }

        protected virtual global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder CreateHeaderViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var viewHolder = new HeaderViewHolder(bindingContext.BindingInflate(viewType, parent, false), bindingContext);
            TuneHeaderView?.Invoke(viewHolder);
            return viewHolder;
        }

        protected override int GetViewPosition(object item)
        {
            // Both overloads add the header row, so every notification from NotifyDataSetChanged
            // lands on the shifted position.
            return base.GetViewPosition(item) + (UseHeader ? 1 : 0);
        }

        protected override int GetViewPosition(int itemsSourcePosition)
        {
            return base.GetViewPosition(itemsSourcePosition) + (UseHeader ? 1 : 0);
        }

        public HeaderFooterAdapter(IMvxBindingContext bindingContext,
            RefreshViewModel vm,
            int headerLayout = -1,
            int footerLayout = -1,
            bool isBindable = false) : this(bindingContext, headerLayout, footerLayout)
        {
            this.vm = vm;
            IsBindable = isBindable;
        }

        /// <summary>
        /// With 20 items, requesting position 18 or later starts loading when the view model allows
        /// it. LoadingMore and CanExecute keep repeated reads from starting overlapping loads.
        /// </summary>
        public override object GetItem(int viewPosition)
        {
            if (vm != null &&
                viewPosition >= ItemsSource.Count() - LoadMoreOffset &&
                vm.CanLoadMore &&
                !vm.LoadingMore)
            {
                if (vm.MoreCommand?.CanExecute() ?? false)
                {
                    vm.MoreCommand?.Execute();
                }
            }

            return base.GetItem(viewPosition);
        }
    }
}
