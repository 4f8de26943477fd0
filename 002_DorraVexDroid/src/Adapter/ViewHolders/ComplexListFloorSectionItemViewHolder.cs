/*
 * Shows one floor of a complex in list mode: a floor label above an inner RecyclerView of
 * apartment rows. DoInit finds the views and gives the inner list a bindable adapter whose
 * template selector maps ComplexItemViewModel to the list subitem row. BindData then binds the
 * floor text and the row collection from a ComplexListFloorSectionItemViewModel, and
 * INestedCardViewHolder exposes the inner list.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Views.Controls;
using Android.Widget;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ComplexListFloorSectionItemViewHolder : CardViewHolder, INestedCardViewHolder
    {
        TextView floorTextView;
        CustomRecyclerView recyclerView;

        public ComplexListFloorSectionItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        public RecyclerView NestedRecyclerView
        {
            get { return recyclerView; }
        }

        public int RecycledViewsVisibleCount
        {
            // Fixed at 5 here, where the grid variant returns 3; the value does not depend on the
            // bound data.
            get { return 5; }
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<ComplexListFloorSectionItemViewHolder, ComplexListFloorSectionItemViewModel>();
            
            set.Bind(floorTextView).For(v => v.Text).To(vm => vm.Floor);
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.SectionItemsCollection);

            set.Apply();
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            floorTextView = view.FindViewById<TextView>(Resource.Id.floor_label);

            recyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.recyclerView);
            recyclerView.Adapter = new RecycleViewBindableAdapter(BindingContext);
            // Only ComplexItemViewModel is registered here, while the grid variant also registers
            // EmptyFeedItemViewModel.
            recyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<ComplexItemViewModel, ComplexListSubitemViewHolder>(Resource.Layout.complex_list_subitem);
        }
    }
}
