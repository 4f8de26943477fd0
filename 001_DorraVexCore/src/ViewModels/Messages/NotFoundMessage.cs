/*
 * Payload-free messenger message; only its type and sender reach the subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class NotFoundMessage : MvxMessage
    {
        public NotFoundMessage(object sender)
            : base(sender)
        {
        }
    }
}
