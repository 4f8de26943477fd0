/*
 * Renders one apartment row in the list layout and binds its price, area and flat number labels to
 * a ComplexItemViewModel. The row itself and its arrow button both run ShowDetailsCommand, so
 * either tap opens the same details. An indicator view is coloured from the apartment's status RGB
 * value.
 */
using Android.Views;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding;
using DorraVex.Droid.Converters;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ComplexListSubitemViewHolder : CardViewHolder
    {
        /// <summary>
        /// Held so that BindData can bind a click to the entire row as well as to the arrow button.
        /// </summary>
        readonly View view;

        TextView priceTextView;
        TextView sizeTextView;
        TextView numberTextView;
        ImageButton rightArrowImageButton;
        View indicatorView;

        public ComplexListSubitemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            this.view = view;
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<ComplexListSubitemViewHolder, ComplexItemViewModel>();
            
            set.Bind(priceTextView).For(v => v.Text).To(vm => vm.TotalCostTitle);
            set.Bind(sizeTextView).For(v => v.Text).To(vm => vm.AreaAllTitle);
            set.Bind(numberTextView).For(v => v.Text).To(vm => vm.FlatNumber);
            set.Bind(view).For(v => v.BindClick()).To(vm => vm.ShowDetailsCommand);
            // This is the same command as the row click above, so the arrow adds no separate
            // action.
            set.Bind(rightArrowImageButton).For(v => v.BindClick()).To(vm => vm.ShowDetailsCommand);
            // The converter builds a background drawable from the RGB value; no converter
            // parameter is passed.
            set.Bind(indicatorView).For(v => v.Background).To(vm => vm.ApartmentStatusColorRgb)
                .WithConversion(RgbColorToBackgroundDrawableConverter.Instance, null);

            set.Apply();
        }

        /// <summary>
        /// Must run before BindData, because every field bound there is assigned here.
        /// </summary>
        protected override void DoInit(View view)
        {
            base.DoInit(view);

            priceTextView = view.FindViewById<TextView>(Resource.Id.price_label);
            sizeTextView = view.FindViewById<TextView>(Resource.Id.square_label);
            numberTextView = view.FindViewById<TextView>(Resource.Id.number_label);
            rightArrowImageButton = view.FindViewById<ImageButton>(Resource.Id.cell_right_button);

            indicatorView = view.FindViewById<View>(Resource.Id.complex_item_color_bar_indicator);
        }
    }
}
