/*
 * Renders one apartment cell in the grid layout. DoInit looks up the labels and the container, and
 * BindData binds them to a ComplexItemViewModel to show the room type, price title, area title and
 * flat number. A tap anywhere on the cell runs ShowDetailsCommand, and the container's background
 * is painted from the apartment's status colour.
 */
using Android.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidX.CardView.Widget;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using MvvmCross.Platforms.Android.Binding;
using DorraVex.Droid.Converters;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ComplexGridSubitemViewHolder : CardViewHolder
    {
        /// <summary>
        /// Kept so that BindData can attach the click binding to the whole cell rather than to a
        /// single child view.
        /// </summary>
        readonly View view;

        FrameLayout apartmentContainerView;

        TextView apartmentTextView;
        TextView sizeTextView;
        TextView priceTextView;
        TextView numberTextView;

        public ComplexGridSubitemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            this.view = view;
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<ComplexGridSubitemViewHolder, ComplexItemViewModel>();
            
            set.Bind(apartmentTextView).For(v => v.Text).To(vm => vm.RoomType);
            set.Bind(priceTextView).For(v => v.Text).To(vm => vm.TotalCostTitle);
            set.Bind(sizeTextView).For(v => v.Text).To(vm => vm.AreaAllTitle);
            set.Bind(numberTextView).For(v => v.Text).To(vm => vm.FlatNumber);
            set.Bind(view).For(v => v.BindClick()).To(vm => vm.ShowDetailsCommand);
            // The converter turns the RGB value into a background drawable; the null means no
            // converter parameter is passed.
            set.Bind(apartmentContainerView).For(v => v.Background).To(vm => vm.ApartmentStatusColorRgb)
                .WithConversion(RgbColorToBackgroundDrawableConverter.Instance, null);

            set.Apply();
        }

        /// <summary>
        /// Fills every field that BindData binds, so it has to run first; an id missing from the
        /// layout would leave its field null.
        /// </summary>
        protected override void DoInit(View view)
        {
            base.DoInit(view);

            apartmentContainerView = view.FindViewById<FrameLayout>(Resource.Id.apartment_container_view);
            apartmentTextView = view.FindViewById<TextView>(Resource.Id.apartment_label);
            sizeTextView = view.FindViewById<TextView>(Resource.Id.square_label);
            priceTextView = view.FindViewById<TextView>(Resource.Id.price_label);
            numberTextView = view.FindViewById<TextView>(Resource.Id.number_label);
        }
    }
}
