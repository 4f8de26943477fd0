/*
 * Binds one floor group of a planning to a ComplexItemFloorGroupViewModel, which shows a floor
 * label and a nested list of that floor's flats. DoInit gives the nested CustomRecyclerView a
 * bindable adapter and a template selector. BindData then feeds Flats in as the ItemsSource.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ComplexPlanningFloorGroupViewHolder : CardViewHolder
    {
        private TextView floorTextView;
        private CustomRecyclerView flatsRecyclerView;

        public ComplexPlanningFloorGroupViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<ComplexPlanningFloorGroupViewHolder, ComplexItemFloorGroupViewModel>();
            bindingSet.Bind(floorTextView)
                .For(v => v.Text)
                .To(vm => vm.Floor);

            bindingSet.Bind(flatsRecyclerView)
                .For(v => v.ItemsSource)
                .To(vm => vm.Flats);

            bindingSet.Apply();
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            floorTextView = view.FindViewById<TextView>(Resource.Id.tv_floor);
            flatsRecyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.rv_flats);
            // The adapter is created once per holder with this holder's binding context, before
            // BindData assigns any ItemsSource.
            flatsRecyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
            // Only ComplexItemFlatViewModel is mapped, and each one gets a
            // ComplexPlanningFlatItemViewHolder inflated from complex_planning_flat_item_view.
            // Items of any other type have no template here.
            flatsRecyclerView.ItemTemplateSelector = new TemplateSelectors.TemplateSelector().AddElement<ComplexItemFlatViewModel, ComplexPlanningFlatItemViewHolder>(Resource.Layout.complex_planning_flat_item_view);
        }
    }
}
