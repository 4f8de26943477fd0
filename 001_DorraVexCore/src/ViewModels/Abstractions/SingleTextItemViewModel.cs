/*
 * Feed item with a fixed text Name. Its DeleteCommand passes the item itself to the optional
 * remove command and does nothing when no remove command was given.
 */
using MvvmCross.Commands;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public class SingleTextItemViewModel : FeedItemViewModel
    {
        public SingleTextItemViewModel(string text, IMvxCommand<SingleTextItemViewModel> removeCommand = null)
        {
            Name = text;
            DeleteCommand = new MvxCommand(() => { removeCommand?.Execute(this); });
        }
        public MvxCommand DeleteCommand { get; protected set; }

        public string Name { get; }
    }
}
