/*
 * Binds one flat row inside a floor group to a ComplexItemFlatViewModel. DoInit looks up the text
 * views, the status indicator and the arrow button, and rounds the indicator's corners. BindData
 * then puts the area, the total cost title, the number, the status colour and the details command
 * onto those views. BindData uses only fields that DoInit assigns, so DoInit has to run first, or
 * each Bind call gets a null target. Instances come from the template selector that
 * ComplexPlanningFloorGroupViewHolder sets on its flats list.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Converters;
using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ComplexPlanningFlatItemViewHolder : CardViewHolder
    {
        /// <summary>
        /// Kept from the constructor so BindData can bind the click of the whole row, not just one
        /// child view.
        /// </summary>
        private readonly View view;

        private TextView areaTextView;
        private TextView priceTextView;
        private TextView flatNumberTextView;
        private View statusIndicatorView;
        private ImageButton rightArrowImageButton;

        public ComplexPlanningFlatItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            this.view = view;
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<ComplexPlanningFlatItemViewHolder, ComplexItemFlatViewModel>();
            bindingSet.Bind(areaTextView)
                .For(v => v.Text)
                .To(vm => vm.Area);

            bindingSet.Bind(priceTextView)
                .For(v => v.Text)
                .To(vm => vm.TotalCostTitle);

            bindingSet.Bind(flatNumberTextView)
                .For(v => v.Text)
                .To(vm => vm.Number);

            // The row and the arrow button both run GoToFlatDetailsCommand. An ImageButton handles
            // its own clicks, so the second binding makes a tap on the button open the same
            // details as a tap on the row.
            bindingSet.Bind(view)
                .For(v => v.BindClick())
                .To(vm => vm.GoToFlatDetailsCommand);

            bindingSet.Bind(rightArrowImageButton)
                .For(v => v.BindClick())
                .To(vm => vm.GoToFlatDetailsCommand);

            // The indicator's background is set from StatusColorRgb through
            // RgbColorToBackgroundDrawableConverter, not through a plain colour setter.
            bindingSet.Bind(statusIndicatorView)
                .For(v => v.Background)
                .To(vm => vm.StatusColorRgb)
                .WithConversion(RgbColorToBackgroundDrawableConverter.Instance, null);

            // Apply activates every binding declared on this set above.
            bindingSet.Apply();
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            areaTextView = view.FindViewById<TextView>(Resource.Id.tv_size);
            priceTextView = view.FindViewById<TextView>(Resource.Id.tv_price);
            flatNumberTextView = view.FindViewById<TextView>(Resource.Id.tv_flat_number);
            statusIndicatorView = view.FindViewById<View>(Resource.Id.rview_indicator);
            rightArrowImageButton = view.FindViewById<ImageButton>(Resource.Id.title_bar_right_image_buton);

            statusIndicatorView.SetRoundedCorners(view.Context.DpToPx(2f));
        }
    }
}
