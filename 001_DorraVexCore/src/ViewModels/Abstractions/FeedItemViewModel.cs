/*
 * Gives each feed item a synchronous and an asynchronous select command. Both are enabled by
 * CanShowDetails and both route to virtual hooks that do nothing by default. Subclasses override
 * Select or SelectAsync for behaviour, and CanShowDetails to disable selection.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public class FeedItemViewModel: SimpleViewModel
    {
        public IMvxAsyncCommand SelectAsyncCommand { get; }

        public IMvxCommand SelectCommand { get; }

        protected FeedItemViewModel()
        {
            SelectAsyncCommand = new MvxAsyncCommand(DoSelectAsync, () => CanShowDetails);
            SelectCommand = new MvxCommand(DoSelect, () => CanShowDetails);
        }

        private Task DoSelectAsync()
        {
            return SelectAsync();
        }

        protected virtual bool CanShowDetails => true;

        private void DoSelect()
        {
            Select();
        }

        protected virtual async Task SelectAsync()
        {
            await Task.Yield();
        }

        protected virtual void Select()
        {
        }
    }
}
