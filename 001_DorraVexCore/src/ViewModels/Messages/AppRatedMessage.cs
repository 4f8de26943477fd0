/*
 * Messenger message that carries a sender's rating value, read back through the immutable Rating
 * property.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class AppRatedMessage : MvxMessage
    {
        public AppRatedMessage(object sender, int rating)
            : base(sender)
        {
            Rating = rating;
        }

        public int Rating { get; }
    }
}
