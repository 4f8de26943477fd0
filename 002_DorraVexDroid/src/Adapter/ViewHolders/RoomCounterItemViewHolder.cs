/*
 * A room-count option styled by SelectableViewHolder, which adds a click command and the enabled
 * flag to the inherited bindings.
 */
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.SearchBuildings;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class RoomCounterItemViewHolder : SelectableViewHolder
    {
        public RoomCounterItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        /// <summary>
        /// Replaces the base setter, so selecting an item here restyles it through SetViewState
        /// without raising its Z order.
        /// </summary>
        public override bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                SetViewState();
            }
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<RoomCounterItemViewHolder, RoomCounterItemViewModel>();

            // SelectableViewHolder.DoInit stored View, so the whole item is the click target.
            set.Bind(View).For(v => v.BindClick()).To(vm => vm.SelectCommand);
            set.Bind(this).For("IsEnabled").To(vm => vm.IsEnabled);

            set.Apply();
        }
    }
}
