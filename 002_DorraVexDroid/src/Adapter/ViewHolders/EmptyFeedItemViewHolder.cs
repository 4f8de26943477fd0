/*
 * Placeholder cell for empty feed entries; it looks up and binds no views of its own.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class EmptyFeedItemViewHolder : CardViewHolder
    {
        public EmptyFeedItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }
    }
}
