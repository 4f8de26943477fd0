/*
 * Messenger message with no payload; subscribers react to its type and sender alone.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class GoToFiltersMessage : MvxMessage
    {
        public GoToFiltersMessage(object sender)
            : base(sender)
        {
        }
    }
}
