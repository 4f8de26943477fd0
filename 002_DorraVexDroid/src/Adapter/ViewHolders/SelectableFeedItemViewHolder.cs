/*
 * Shows a feed item's text with a check image whose visibility follows the bound IsSelected flag.
 * DoInit finds both views, and BindData binds the text and the selection to
 * SelectableFeedItemViewModel. ViewTypeSelectableViewHolder builds on this class.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class SelectableFeedItemViewHolder : CardViewHolder
    {
        /// <summary>
        /// Set once in DoInit; subclasses read it to show or hide the check image.
        /// </summary>
        protected ImageView ImageView { get; private set; } // with checked image

        TextView textView;

        public SelectableFeedItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        bool isSelected;

        public virtual bool IsSelected
        {
            get => isSelected;
            set
            {
                // Returns early when the value is unchanged. Because the field starts false, a
                // first value of false leaves the image as the layout inflated it.
                if (isSelected == value)
                    return;

                isSelected = value;

                if (isSelected)
                    ImageView.Visibility = ViewStates.Visible;
                else
                    ImageView.Visibility = ViewStates.Gone;
            }
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            textView = view.FindViewById<TextView>(Resource.Id.textView);
            ImageView = view.FindViewById<ImageView>(Resource.Id.imageView);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<SelectableFeedItemViewHolder, SelectableFeedItemViewModel>();

            set.Bind(textView).For(v => v.Text).To(vm => vm.Text);
            set.Bind(this).For(v => v.IsSelected).To(vm => vm.IsSelected);

            set.Apply();
        }
    }
}
