/*
 * A selectable option that adds an icon for a complexes view type, converting the bound
 * ComplexesViewType to a drawable id. The text and selection bindings come from
 * SelectableFeedItemViewHolder.BindData.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Converters;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ViewTypeSelectableViewHolder : SelectableFeedItemViewHolder
    {
        ImageView typeImageView;

        public ViewTypeSelectableViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        /// <summary>
        /// This is separate from the base class's private field, so only this override drives the
        /// check image here.
        /// </summary>
        bool isSelected;

        public override bool IsSelected
        {
            get => isSelected;
            set 
            {
                isSelected = value;

                // Unlike the base class, every set applies. Invisible keeps the image's space in
                // the layout, where Gone would remove it.
                ImageView.Visibility = isSelected ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            typeImageView = view.FindViewById<ImageView>(Resource.Id.typeImageView);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<ViewTypeSelectableViewHolder, SelectComplexesViewTypeItemViewModel>();

            set.Bind(typeImageView)
                .For(v => v.BindDrawableId())
                .To(vm => vm.ComplexesViewType)
                .WithConversion(ComplexViewTypeToDrawableIdConverter.Instance);

            set.Apply();
        }
    }
}
