/*
 * Messenger message carrying a target tab number, which stays settable after the message is
 * published.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class TabNavigationMessage : MvxMessage
    {
        public TabNavigationMessage(object sender, int tabNumber) : base(sender)
        {
            TabNumber = tabNumber;
        }

        public int TabNumber { get; set; }
    }
}
