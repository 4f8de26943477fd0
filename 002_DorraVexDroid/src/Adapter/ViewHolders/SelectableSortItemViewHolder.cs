/*
 * Shows one sort option bound to a SortItemViewModel. It has the option's text and a tick image
 * that is visible only while the option is selected; Ascension chooses which tick drawable is
 * used. Selection flows from the view model into the virtual IsSelected property, which toggles
 * the image's visibility. ImageView is exposed to subclasses that override IsSelected.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels.SearchResults.Sort;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class SelectableSortItemViewHolder : CardViewHolder
    {
        private TextView textView;
        private bool isSelected;

        /// <summary>
        /// Set once in DoInit. Subclasses can read it but cannot replace it.
        /// </summary>
        protected ImageView ImageView { get; private set; }

        public SelectableSortItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        public virtual bool IsSelected
        {
            get => isSelected;
            set
            {
                // The field starts false, so a first bound value of false returns here and the
                // image keeps the visibility it was inflated with.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                if (isSelected)
                {
                    ImageView.Visibility = ViewStates.Visible;
                }
                else
                {
                    ImageView.Visibility = ViewStates.Gone;
                }
            }
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            textView = view.FindViewById<TextView>(Resource.Id.tv_title);
            ImageView = view.FindViewById<ImageView>(Resource.Id.iv_image_toggle);
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<SelectableSortItemViewHolder, SortItemViewModel>();

            bindingSet.Bind(textView)
                .For(v => v.Text)
                .To(vm => vm.Text);

            bindingSet.Bind(this)
                .For(v => v.IsSelected)
                .To(vm => vm.IsSelected);

            bindingSet.Bind(ImageView)
                .For(v => v.BindDrawableId())
                .To(vm => vm.Ascension)
                .WithConversion(new BaseValueConverter<bool, int>(arg => arg ? Resource.Drawable.ic_tick : Resource.Drawable.ic_tick_small));

            bindingSet.Apply();
        }
    }
}
