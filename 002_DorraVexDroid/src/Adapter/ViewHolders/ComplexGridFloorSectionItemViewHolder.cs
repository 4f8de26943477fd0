/*
 * Shows one floor of a complex in grid mode as a floor label above a horizontally scrolling inner
 * list of apartment cells. DoInit finds the views and sets up the inner RecyclerView, the
 * constructor then attaches the scroll listener, and BindData binds the floor text and the inner
 * items to a ComplexGridFloorSectionItemViewModel. NestedRecyclerView and
 * RecycledViewsVisibleCount expose the inner list through INestedCardViewHolder.
 */
using Android.Widget;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Platform.Listeners;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ComplexGridFloorSectionItemViewHolder : CardViewHolder, INestedCardViewHolder
    {
        TextView floorTextView;
        CustomRecyclerView recyclerView;

        public ComplexGridFloorSectionItemViewHolder(View view, IMvxAndroidBindingContext context, ComplexGridRecyclerViewOnScrollListener onScrollListener) : base(view, context)
        {
            // recyclerView is assigned only in DoInit, so this line depends on DoInit having
            // already run during base construction.
            recyclerView.AddOnScrollListener(onScrollListener);
        }

        public RecyclerView NestedRecyclerView
        {
            get { return recyclerView; }
        }

        public int RecycledViewsVisibleCount
        {
            get { return 3; }
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<ComplexGridFloorSectionItemViewHolder, ComplexGridFloorSectionItemViewModel>();
            
            set.Bind(floorTextView).For(v => v.Text).To(vm => vm.Floor);
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.SectionItemsCollection);

            set.Apply();
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            floorTextView = view.FindViewById<TextView>(Resource.Id.floor_label);

            recyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.recyclerView);
            // Horizontal and not reversed, so a floor's apartments run left to right in one row.
            recyclerView.SetLayoutManager(new LinearLayoutManager(view.Context, LinearLayoutManager.Horizontal, false));
            recyclerView.Adapter = new RecycleViewBindableAdapter(BindingContext);
            // Each inner item picks its cell by view-model type: a ComplexItemViewModel gets a
            // grid subitem cell, and an EmptyFeedItemViewModel gets the empty placeholder cell.
            recyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<ComplexItemViewModel, ComplexGridSubitemViewHolder>(Resource.Layout.complex_grid_subitem)
                .AddElement<EmptyFeedItemViewModel, EmptyFeedItemViewHolder>(Resource.Layout.empty_feed_item);
            recyclerView.LayoutFrozen = false;
        }
    }
}
