using Android.Views;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Droid.Views.Activities.Base
{
    /// <summary>
    /// A selection list whose view model also offers a reset: the toolbar's reset item runs it.
    /// </summary>
    public abstract class ResettableSelectableListActivity<TPageVM, TFeedItem> : BaseSelectableListActivity<TPageVM, TFeedItem>
        where TFeedItem : SelectableFeedItemViewModel
        where TPageVM : SelectableFeedViewModel<TFeedItem>
    {
        /// <summary>
        /// Runs the view model's ResetCommand.
        /// </summary>
        protected abstract void Reset();

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_reset, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_item_reset)
            {
                Reset();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
