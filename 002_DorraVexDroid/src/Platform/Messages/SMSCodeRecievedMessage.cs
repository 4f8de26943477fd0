/*
 * Messenger payload carrying the digits taken from an SMS, together with the object that published
 * it.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Droid.Platform.Messages
{
    public class SMSCodeRecievedMessage : MvxMessage
    {
        public string Code { get; }
        
        public SMSCodeRecievedMessage(object sender, string code)
            : base(sender)
        {
            Code = code;
        }
    }
}
