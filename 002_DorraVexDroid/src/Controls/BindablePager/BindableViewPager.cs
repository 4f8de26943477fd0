/*
 * The forwarding properties read and write whichever adapter is current, so they follow an adapter
 * replacement. When there is no bindable adapter, their setters do nothing, ItemsSource and
 * ItemClick read null, and ItemTemplateId reads 0.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Platforms.Android.Binding.Views;

namespace DorraVex.Droid.Controls.BindablePager
{
    /// <summary>
    /// Pager whose pages are bound like a list: ItemsSource, ItemClick and the page template
    /// (MvxItemTemplate in the layout) go to its BindableViewPagerAdapter. A screen that sets its
    /// own adapter gets these carried over from the one made at inflation.
    /// </summary>
    public class BindableViewPager : ViewPager
    {
        public BindableViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The adapter is made at once, so bindings applied during inflation have an adapter to
            // write into.
            Adapter = new BindableViewPagerAdapter(context)
            {
                ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs)
            };
        }

        /// <summary>
        /// Used by the Android runtime to wrap an existing Java object, and it makes no adapter.
        /// </summary>
        protected BindableViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new BindableViewPagerAdapter Adapter
        {
            // The 'as' cast gives null when the base holds an adapter of another type, which turns
            // the forwarding properties into no-ops.
            get => base.Adapter as BindableViewPagerAdapter;
            set
            {
                var existing = Adapter;
                // Setting the same adapter again returns here; otherwise its items would be copied
                // onto itself and then cleared.
                if (existing == value)
                {
                    return;
                }

                // Bindings made at inflation have already set the old adapter.
                if (value != null && existing != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemClick = existing.ItemClick;
                    // A template id of zero or less means the new adapter has none of its own, so
                    // the existing one is kept.
                    if (value.ItemTemplateId <= 0)
                    {
                        value.ItemTemplateId = existing.ItemTemplateId;
                    }

                    // The old adapter's items are set to null, so only the new adapter holds the
                    // bound items.
                    existing.ItemsSource = null;
                }

                base.Adapter = value;
            }
        }

        /// <summary>
        /// MvvmCross sets this to null when the binding is cleared, which also clears the adapter's
        /// items.
        /// </summary>
        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set
            {
                var adapter = Adapter;
                if (adapter != null)
                {
                    adapter.ItemsSource = value;
                }
            }
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateId ?? 0;
            set
            {
                var adapter = Adapter;
                if (adapter != null)
                {
                    adapter.ItemTemplateId = value;
                }
            }
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set
            {
                var adapter = Adapter;
                if (adapter != null)
                {
                    adapter.ItemClick = value;
                }
            }
        }
    }
}
