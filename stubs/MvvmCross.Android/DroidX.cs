// Stand-in for MvvmCross.DroidX.RecyclerView (the bindable RecyclerView, its adapter, view holder
// and template selector): declarations only, for the Droid code's compile; nothing here runs.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int ItemTemplateId { get; set; }
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) : base(context, attrs, defStyle) { }
        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Adapter and ItemsSource are plain properties in this stub; in MvvmCross the RecyclerView
        /// installs the adapter and passes ItemsSource through to it.
        /// </summary>
        public new IMvxRecyclerAdapter Adapter { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public ICommand ItemClick { get; set; }
        public IMvxTemplateSelector ItemTemplateSelector { get; set; }
    }

    public interface IMvxRecyclerAdapter
    {
        IEnumerable ItemsSource { get; set; }
        ICommand ItemClick { get; set; }
    }

    public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter, IMvxRecyclerAdapter
    {
        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext) { }
        public MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected IMvxAndroidBindingContext BindingContext => null;
        public virtual IEnumerable ItemsSource { get; set; }
        public virtual ICommand ItemClick { get; set; }
        public virtual IMvxTemplateSelector ItemTemplateSelector { get; set; }
        /// <summary>
        /// ItemCount is always 0 and GetItem always null here; MvvmCross reads both from
        /// ItemsSource.
        /// </summary>
        public override int ItemCount => 0;
        public virtual object GetItem(int viewPosition) => null;
        protected virtual int GetViewPosition(object item) => 0;
        protected virtual int GetViewPosition(int itemsSourcePosition) => itemsSourcePosition;
        public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e) { }
        /// <summary>
        /// OnCreateViewHolder gives null in this stub, while MvvmCross inflates the item template
        /// and returns a bound view holder.
        /// </summary>
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => null;
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position) { }
    }

    public interface IMvxRecyclerViewHolder : IMvxBindingContextOwner
    {
        object DataContext { get; set; }
    }

    public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, IMvxRecyclerViewHolder
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView) { }
        public IMvxBindingContext BindingContext { get; set; }
        public object DataContext { get; set; }
        public event EventHandler<EventArgs> Click;
        public virtual void OnViewRecycled() { }
    }
}
