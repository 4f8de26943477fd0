/*
 * Messenger message with no data, sent so subscribers learn only that this event occurred.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class UserDataRefreshedMessage : MvxMessage
    {
        public UserDataRefreshedMessage(object sender) : base(sender)
        {
        }
    }
}
