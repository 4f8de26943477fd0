/*
 * Shows a selected life-complex filter as a name with a remove icon; tapping the icon runs the
 * item view model's DeleteCommand. DoInit finds the views, and BindData binds them later.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.LifeComplexes;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class SearchFilterRemovableItemViewHolder : CardViewHolder
    {
        ImageView removeIcon;
        TextView nameLabel;

        public SearchFilterRemovableItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            removeIcon = view.FindViewById<ImageView>(Resource.Id.removeIcon);
            nameLabel = view.FindViewById<TextView>(Resource.Id.nameLabel);
        }

        public override void BindData()
        {
            base.BindData();
            var set = this.CreateBindingSet<SearchFilterRemovableItemViewHolder, SearchFilterLifeComplexItemViewModel>();
            set.Bind(nameLabel).To(vm => vm.Name);
            // Only the icon is the click target, so tapping the name does nothing in this holder.
            set.Bind(removeIcon).For(v => v.BindClick()).To(vm => vm.DeleteCommand);
            set.Apply();
        }
    }
}
