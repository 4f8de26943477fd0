/*
 * Shows one recently viewed planning card for a ComplexItemViewModel: a cached image, a rounded
 * status indicator, and a tap that runs ShowDetailsCommand. The indicator colour reaches the view
 * through the IndicatorColor property. BindData binds that property to ApartmentStatusColorRgb,
 * and its setter parses the text into an RGB colour. DoInit has to run before BindData, because
 * both the bindings and the IndicatorColor setter use the views it finds.
 */
using System;

using Android.Graphics;
using Android.Runtime;
using Android.Views;

using AndroidX.RecyclerView.Widget;

using FFImageLoading.Cross;

using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    using MvvmCross.Binding.BindingContext;

    using MvvmCross.Platforms.Android.Binding;
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    using DorraVex.Core.Converters;
    using DorraVex.Core.ViewModels.Photos;
    using DorraVex.Core.ViewModels.SearchResults.Complex;
    using DorraVex.Droid.Views.Controls;

    using Xamarin.Essentials;

    using XAndroid = Android;

    public class RecentViewedComplexPlaningItemViewHolder : CardViewHolder
    {
        private readonly View view;

        private MvxCachedImageView apartmentImageView;
        private View statusIndicatorView;

        /// <summary>
        /// Keeps the last value received from the binding for the getter, and stores it even when
        /// it is null.
        /// </summary>
        private string _indicatorColor;
        public string IndicatorColor
        {
            get => _indicatorColor;
            set
            {
                _indicatorColor = value;
                // A null colour keeps the indicator's previous background.
                if (value != null)
                {
                    // Expects three comma-separated integers: "40,180,90" splits into 40, 180 and
                    // 90 and gives Color.Rgb(40, 180, 90). Parts after the third are ignored.
                    // Fewer than three parts, or non-numeric text, make this line throw.
                    this.statusIndicatorView.SetBackgroundColor(Color.Rgb(int.Parse(value.Split(',')[0]), int.Parse(value.Split(',')[1]), int.Parse(value.Split(',')[2])));
                }
            }
        }

        public RecentViewedComplexPlaningItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            this.view = view;
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<RecentViewedComplexPlaningItemViewHolder, ComplexItemViewModel>();
            bindingSet.Bind(apartmentImageView)
                .For("ImageViewAsyncUrl")
                .To(vm => vm.Image);

            bindingSet.Bind(this)
                .For(v => v.IndicatorColor)
                .To(vm => vm.ApartmentStatusColorRgb);

            bindingSet.Bind(view)
                .For(v => v.BindClick())
                .To(vm => vm.ShowDetailsCommand);

            bindingSet.Apply();
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            apartmentImageView = view.FindViewById<MvxCachedImageView>(Resource.Id.iv_apartment);
            statusIndicatorView = view.FindViewById<View>(Resource.Id.rview_status_indicator);

            // The corner size is computed with the application context rather than this row's
            // context.
            var cornerSize = Android.App.Application.Context.DpToPx(2);
            this.statusIndicatorView.SetRoundedCorners(cornerSize);
        }
    }
}
