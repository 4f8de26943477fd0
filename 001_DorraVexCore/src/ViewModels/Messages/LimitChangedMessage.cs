/*
 * Messenger message without data; receiving it is the whole signal to subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class LimitChangedMessage : MvxMessage
    {
        public LimitChangedMessage(object sender)
            : base(sender)
        {
        }
    }
}
