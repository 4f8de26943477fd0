/*
 * Shows a residential block card with a horizontal list of its commercial flat parameters nested
 * inside. DoInit finds the labels and sets up the nested CustomRecyclerView with an adapter
 * sharing this holder's binding context, a horizontal LinearLayoutManager and a template selector.
 * BindData later binds the card's labels, plus the adapter's items and item click, to
 * LifeBlockCommercialItemViewModel. RecycledViewsVisibleCount and NestedRecyclerView expose the
 * inner list through INestedCardViewHolder.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Card;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Converters;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class LifeBlockCommercialItemViewHolder : CardViewHolder, INestedCardViewHolder
    {
        /// <summary>
        /// Inner list of flat parameters. It must be found and given its adapter in DoInit, because
        /// BindData binds straight to its Adapter.
        /// </summary>
        CustomRecyclerView flatParamRecycler;
        TextView developerLabel,
            lifeComplexNameLabel,
            blockNameLabel,
            deliveryDateLabel,
            regionLabel,
            subwayLabel,
            subwayDistanceLabel,
            subwayDistanceUnitsLabel,
            flatCount;

        public LifeBlockCommercialItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        /// <summary>
        /// A fixed count of 3, reported through INestedCardViewHolder.
        /// </summary>
        public int RecycledViewsVisibleCount => 3;

        public RecyclerView NestedRecyclerView => flatParamRecycler;

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            developerLabel = view.FindViewById<TextView>(Resource.Id.developerLabel);
            lifeComplexNameLabel = view.FindViewById<TextView>(Resource.Id.lifeComplexNameLabel);
            blockNameLabel = view.FindViewById<TextView>(Resource.Id.blockNameLabel);
            deliveryDateLabel = view.FindViewById<TextView>(Resource.Id.deliveryDateLabel);
            flatParamRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.flatParamRecycler);
            regionLabel = view.FindViewById<TextView>(Resource.Id.regionLabel);
            flatCount = view.FindViewById<TextView>(Resource.Id.flatCount);
            subwayLabel = view.FindViewById<TextView>(Resource.Id.subwayLabel);
            subwayDistanceLabel = view.FindViewById<TextView>(Resource.Id.subwayDistanceLabel);
            subwayDistanceUnitsLabel = view.FindViewById<TextView>(Resource.Id.subwayDistanceUnitsLabel);

            // The adapter is built from this holder's BindingContext so it already exists when
            // BindData attaches ItemsSource and ItemClick to it; without it those bindings would
            // have no target.
            flatParamRecycler.Adapter = new RecycleViewBindableAdapter(this.BindingContext);
            // Horizontal and not reversed, so the rows scroll sideways inside the card.
            flatParamRecycler.SetLayoutManager(new LinearLayoutManager(flatParamRecycler.Context, LinearLayoutManager.Horizontal, false));

            // Maps each FlatParametersCommercialItemViewModel item to a
            // FlatParametersCommercialItemViewHolder inflated from
            // item_flat_parameters_commercial_layout; no other item type has an entry here.
            var templates = new TemplateSelector().
                AddElement<FlatParametersCommercialItemViewModel, FlatParametersCommercialItemViewHolder>(Resource.Layout.item_flat_parameters_commercial_layout);
            flatParamRecycler.ItemTemplateSelector = templates;
        }

       

        public override void BindData()
        {
            base.BindData();
            var set = this.CreateBindingSet<LifeBlockCommercialItemViewHolder, LifeBlockCommercialItemViewModel>();
            set.Bind(lifeComplexNameLabel).To(vm => vm.ComplexTitle);
             // FlatstParams feeds the inner rows. A tap on any row runs the
             // ShowSectionDetailsCommand that belongs to this card's view model.
             set.Bind(flatParamRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.FlatstParams);
            set.Bind(flatParamRecycler.Adapter).For(v => v.ItemClick).To(vm => vm.ShowSectionDetailsCommand);
            set.Bind(regionLabel).To(vm => vm.AreaName);
            set.Bind(flatCount).To(vm => vm.Count);
            set.Bind(subwayLabel).To(vm => vm.SubwayStationName);
            set.Bind(blockNameLabel).To(vm => vm.BlockName);
            set.Bind(subwayDistanceLabel).To(vm => vm.SubwayDistancePresentation);
            set.Bind(subwayDistanceUnitsLabel).To(vm => vm.MovementTypeName);
            set.Apply();
        }
    }
}
