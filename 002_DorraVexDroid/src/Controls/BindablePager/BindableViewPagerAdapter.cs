/*
 * Shows each element of ItemsSource as a ViewPager page, built from the MvvmCross item template in
 * ItemTemplateId and bound to that element, and runs ItemClick when a page is tapped. Assigning
 * ItemsSource ends the subscription to the previous collection, subscribes weakly to an observable
 * new one, and asks the pager to reload. InstantiateItem inflates a page, adds it to the container
 * and returns the view itself as the page key. IsViewFromObject matches that key by reference and
 * DestroyItem removes it. The click listener holds its element only through a weak reference.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.WeakSubscription;
using JObject = Java.Lang.Object;

namespace DorraVex.Droid.Controls.BindablePager
{
	public class BindableViewPagerAdapter : PagerAdapter
	{
		public delegate void TuneCellDelegate(MvxListItemView cell);

		private IDisposable _subscription;
		private IEnumerable _itemsSource;

		protected ICommand _itemClick;

		public TuneCellDelegate TuneCell { get; set; }

		public override int Count
		{
			get
			{
				// A null source gives zero pages rather than an exception.
				return _itemsSource?.Count() ?? 0;
			}
		}

		public IEnumerable ItemsSource
		{
			get => _itemsSource;
			set
			{
				SetItemsSource(value);
			}
		}

		public ICommand ItemClick
		{
			get => _itemClick;
			set
			{
				if (_itemClick == value)
				{
					return;
				}

				_itemClick = value;
			}
		}

		private int _itemTemplateId;
		public int ItemTemplateId
		{
			get => _itemTemplateId;
			set
			{
				if (_itemTemplateId == value)
				{
					return;
				}

				_itemTemplateId = value;

				// A zero or negative id is stored without a reload, so the pages already shown
				// keep their old layout.
				if (_itemTemplateId > 0)
				{
					NotifyDataSetChanged();
				}
			}
		}

		public Context Context { get; }
		public IMvxBindingContext BindingContext { get; }
		public LayoutInflater LayoutInflater { get; }
		public BindableViewPagerAdapter() : this(global::Android.App.Application.Context, MvxAndroidBindingContextHelpers.Current())
		{
		}

		public BindableViewPagerAdapter(Context context) : this(context, MvxAndroidBindingContextHelpers.Current())
		{
		}

		public BindableViewPagerAdapter(Context context, IMvxBindingContext bindingContext)
		{
			BindingContext = bindingContext;
			Context = context;
			LayoutInflater = LayoutInflater.From(context);
		}

		/// <summary>
		/// The runtime uses this constructor to wrap an existing Java object; Context,
		/// BindingContext and LayoutInflater stay null here.
		/// </summary>
		protected BindableViewPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected virtual void SetItemsSource(IEnumerable value)
		{
			// Assigning the same instance again is a no-op, so it does not force a refresh.
			if (_itemsSource == value)
				return;

			// Disposing first stops the old collection's change events from reloading the pager
			// after it has been replaced.
			if (_subscription != null)
			{
				_subscription.Dispose();
				_subscription = null;
			}

			_itemsSource = value;
			if (_itemsSource != null && !(_itemsSource is IList))
			{
				MvxBindingLog.Warning(
					"Binding to IEnumerable rather than IList - this can be inefficient, especially for large lists");
			}

			// Only observable collections get live updates; a plain list is shown again only when
			// a different instance is assigned.
			if (_itemsSource is System.Collections.Specialized.INotifyCollectionChanged newObservable)
				_subscription = newObservable.WeakSubscribe(OnItemsSourceCollectionChanged);

			NotifyDataSetChanged();
		}

		protected virtual void OnItemsSourceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			NotifyDataSetChanged();
		}

		protected virtual void ExecuteCommandOnItem(ICommand command, object dataContext)
		{
			// Nothing runs when the command or the element is null, or when CanExecute rejects the
			// element.
			if (command == null)
				return;

			var data = dataContext;

			if (data == null)
				return;

			if (!command.CanExecute(data))
				return;

			command.Execute(data);
		}

		public override JObject InstantiateItem(ViewGroup container, int position)
		{
			var dataContext = GetRawItem(position);
			var listItemView = new MvxListItemView(Context, new MvxSimpleLayoutInflaterHolder(LayoutInflater), dataContext, container, ItemTemplateId);
			var itemView = listItemView.Content;
			// TuneCell sees the item view before the click listener is set and before it is added
			// to the container.
			TuneCell?.Invoke(listItemView);

			// ItemClick is read when the tap happens, so a command assigned later also applies to
			// pages that already exist.
			itemView.SetOnClickListener(new BindableViewPagerClickListener(dataContext, (object @object) => {
				ExecuteCommandOnItem(ItemClick, @object);
			}));
			container.AddView(itemView);
			return itemView;
		}

		public override bool IsViewFromObject(View view, JObject @object)
		{
			return view == @object;
		}

		public int GetDataContextPosition(object dataContext)
		{
			return ItemsSource?.GetPosition(dataContext) ?? -1;
		}

		public object GetRawItem(int position)
		{
			return _itemsSource?.ElementAt(position);
		}

		public override void DestroyItem(ViewGroup container, int position, JObject @object)
		{
			var view = (View)@object;
			container.RemoveView(view);
		}

		public override int GetItemPosition(JObject @object)
		{
			// PositionNone makes the ViewPager destroy and recreate every page on each
			// NotifyDataSetChanged, so pages never stay bound to moved or removed elements.
			return PositionNone;
		}
	}

	public class BindableViewPagerClickListener : JObject, View.IOnClickListener
	{
		/// <summary>
		/// If the element has been garbage collected, taps do nothing.
		/// </summary>
		protected WeakReference<object> _datacontextReference;

		protected Action<object> _onClick;

		public BindableViewPagerClickListener(object dataContext, Action<object> onClick)
		{
			_datacontextReference = new WeakReference<object>(dataContext);
			_onClick = onClick;
		}

		void View.IOnClickListener.OnClick(View view)
		{
			object result;
			if (_datacontextReference.TryGetTarget(out result))
			{
				_onClick?.Invoke(result);
			}
		}
	}
}
