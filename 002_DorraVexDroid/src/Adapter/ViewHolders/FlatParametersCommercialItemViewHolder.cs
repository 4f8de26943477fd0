/*
 * Shows one commercial flat-parameter row: the count, a living-space string, and min/max pairs for
 * area, price and full-payment cost. DoInit caches the eight labels while the base constructor
 * runs. BindData runs later, once the base class has a data context, and binds each label to a
 * FlatParametersCommercialItemViewModel property. The nested horizontal list in
 * LifeBlockCommercialItemViewHolder creates this holder for
 * item_flat_parameters_commercial_layout.
 */
using System;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class FlatParametersCommercialItemViewHolder : CardViewHolder
    {
        /// <summary>
        /// DoInit fills these from the item layout and BindData reads them, which is why the base
        /// class finds views before it binds.
        /// </summary>
        TextView _flatCountRigthLabel,
            _livingSpaceSizeLabel,
            _livingSpaceSizeMinLabel,
            _livingSpaceSizeMaxLabel,
            _priceMinLabel,
            _priceMaxLabel,
            _fullPaymentPriceMinLabel,
            _fullPaymentPriceMaxLabel;
        public FlatParametersCommercialItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view,context){}

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            _flatCountRigthLabel = view.FindViewById<TextView>(Resource.Id.flatCountRightLabel);
            _livingSpaceSizeLabel = view.FindViewById<TextView>(Resource.Id.livingSpaceSizeLabel);
            _livingSpaceSizeMinLabel = view.FindViewById<TextView>(Resource.Id.livingSpaceSizeMinLabel);
            _livingSpaceSizeMaxLabel = view.FindViewById<TextView>(Resource.Id.livingSpaceSizeMaxLabel);
            _priceMinLabel = view.FindViewById<TextView>(Resource.Id.priceMinLabel);
            _priceMaxLabel = view.FindViewById<TextView>(Resource.Id.priceMaxLabel);
            _fullPaymentPriceMinLabel = view.FindViewById<TextView>(Resource.Id.fullPaymentPriceMinLabel);
            _fullPaymentPriceMaxLabel = view.FindViewById<TextView>(Resource.Id.fullPaymentPriceMaxLabel);
        }
        public override void BindData()
        {
            base.BindData();
            // The view model type only shapes the property paths; values come from whatever data
            // context the holder has at the moment, so a recycled holder shows its new item
            // without rebinding.
            var set = this.CreateBindingSet<FlatParametersCommercialItemViewHolder, FlatParametersCommercialItemViewModel>();
            set.Bind(_flatCountRigthLabel).To(vm=>vm.Count);
            set.Bind(_livingSpaceSizeLabel).To(vm=>vm.LivingSpaceString);
            // The min and max area labels read AreaAllMin and AreaAllMax respectively.
            set.Bind(_livingSpaceSizeMinLabel).To(vm=>vm.AreaAllMin);
            set.Bind(_livingSpaceSizeMaxLabel).To(vm => vm.AreaAllMax);
            set.Bind(_priceMinLabel).To(vm => vm.PriceMin);
            set.Bind(_priceMaxLabel).To(vm => vm.PriceMax);
            set.Bind(_fullPaymentPriceMinLabel).To(vm => vm.FullPaymentCostMin);
            set.Bind(_fullPaymentPriceMaxLabel).To(vm => vm.FullPaymentCostMax);
            // None of the bindings above take effect until Apply registers the set.
            set.Apply();
        }
    }
}
