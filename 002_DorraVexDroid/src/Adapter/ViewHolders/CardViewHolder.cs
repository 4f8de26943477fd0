/*
 * Base for the item holders here: construction finds child views through the DoInit hook right
 * away, and BindData waits until the binding context has a data context, so bindings can rely on
 * views that are already found. Recycling clears any item animation.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class CardViewHolder : MvxRecyclerViewHolder
    {
        public CardViewHolder(View view, IMvxAndroidBindingContext context) : base(view,context)
        {
            // Runs inside the base constructor, so a subclass DoInit executes before that
            // subclass's own constructor body.
            this.Init(view);
            this.DelayBind(this.BindData);
        }
        private void Init(View view)
        {
            this.DoInit(view);
            this.SetData(DataContext);
        }

        protected virtual void DoInit(View view)
        {
        }

        public virtual void ClearAnimation()
        {
            ItemView.ClearAnimation();
        }

        public override void OnViewRecycled()
        {
            base.OnViewRecycled();
            ClearAnimation();
        }

        public virtual void BindData()
        {
        }
        public virtual void SetData(object dataContext)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
