/*
 * Shows one flat-parameter row for a residential listing: the count, the flat type, and for living
 * space, price and full-payment price a summary string plus a min and a max label. DoInit caches
 * the eleven labels during base construction. BindData, which the base class holds back until a
 * data context exists, binds them to FlatParametersItemViewModel. Only the flat type goes through
 * a converter; every other label is bound straight to a property.
 */
using System;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class FlatParametersItemViewHolder : CardViewHolder
    {
        /// <summary>
        /// DoInit looks these up by id. Each field matches the layout id of the same name, and
        /// BindData needs all of them set first.
        /// </summary>
        TextView flatTypeLabel,
            flatCountLabel,
            livingSpaceSizeLabel,
            livingSpaceSizeMinLabel,
            livingSpaceSizeMaxLabel,
            priceLabel,
            priceMinLabel,
            priceMaxLabel,
            fullPaymentPriceLabel,
            fullPaymentPriceMinLabel,
            fullPaymentPriceMaxLabel;

        public FlatParametersItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view,context)
        {
            
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            flatCountLabel = view.FindViewById<TextView>(Resource.Id.flatCountLabel);
            flatTypeLabel = view.FindViewById<TextView>(Resource.Id.flatTypeLabel);
            livingSpaceSizeLabel = view.FindViewById<TextView>(Resource.Id.livingSpaceSizeLabel);
            livingSpaceSizeMinLabel = view.FindViewById<TextView>(Resource.Id.livingSpaceSizeMinLabel);
            livingSpaceSizeMaxLabel = view.FindViewById<TextView>(Resource.Id.livingSpaceSizeMaxLabel);
            priceLabel = view.FindViewById<TextView>(Resource.Id.priceLabel);
            priceMinLabel = view.FindViewById<TextView>(Resource.Id.priceMinLabel);
            priceMaxLabel = view.FindViewById<TextView>(Resource.Id.priceMaxLabel);
            fullPaymentPriceLabel = view.FindViewById<TextView>(Resource.Id.fullPaymentPriceLabel);
            fullPaymentPriceMinLabel = view.FindViewById<TextView>(Resource.Id.fullPaymentPriceMinLabel);
            fullPaymentPriceMaxLabel = view.FindViewById<TextView>(Resource.Id.fullPaymentPriceMaxLabel);
        }
        public override void BindData()
        {
            base.BindData();
            var set = this.CreateBindingSet<FlatParametersItemViewHolder, FlatParametersItemViewModel>();
            set.Bind(flatCountLabel).To(vm=>vm.Count);
            // RoomCounterToStringConverter.Instance turns the FlatType value into the label text,
            // so any change in how room counts read belongs in that converter.
            set.Bind(flatTypeLabel).To(vm=>vm.FlatType).WithConversion(RoomCounterToStringConverter.Instance);
            set.Bind(livingSpaceSizeLabel).To(vm=>vm.LivingSpaceString);
            // The min and max area labels read AreaAllMin and AreaAllMax, so together they show
            // the area range.
            set.Bind(livingSpaceSizeMinLabel).To(vm=>vm.AreaAllMin);
            set.Bind(livingSpaceSizeMaxLabel).To(vm => vm.AreaAllMax);
            // Price and full payment follow the same shape as living space: a string property plus
            // separate min and max bindings.
            set.Bind(priceLabel).To(vm=>vm.PriceString);
            set.Bind(priceMinLabel).To(vm => vm.PriceMin);
            set.Bind(priceMaxLabel).To(vm => vm.PriceMax);
            set.Bind(fullPaymentPriceLabel).To(vm => vm.FullPaymentPriceString);
            set.Bind(fullPaymentPriceMinLabel).To(vm => vm.FullPaymentCostMin);
            set.Bind(fullPaymentPriceMaxLabel).To(vm => vm.FullPaymentCostMax);
            // Apply registers the whole set; none of the bindings above act before it.
            set.Apply();
        }

       
    }
}
