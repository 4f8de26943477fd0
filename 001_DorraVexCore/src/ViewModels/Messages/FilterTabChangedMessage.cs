/*
 * Messenger message carrying the current filter tab number, which subscribers can read and also
 * overwrite after publishing.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class FilterTabChangedMessage : MvxMessage
    {
        public FilterTabChangedMessage(object sender, int currentTab)
            : base(sender)
        {
            CurrentTab = currentTab;
        }

        public int CurrentTab { get; set; }
    }
}
