/*
 * Reads incoming SMS broadcasts and publishes a one-time code through the MvvmCross messenger.
 * OnReceive rebuilds each message from the PDUs in the intent extras and stops at the first one
 * whose sender or body does not match. For a matching body it takes the first run of digits and
 * publishes it as SMSCodeRecievedMessage. The receiver is declared with Enabled = false and
 * Exported = false.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using DorraVex.Droid.Platform.Messages;

namespace DorraVex.Droid.Platform.Listeners
{
    [BroadcastReceiver(
        Label = "SMSReceiver",
        Enabled = false,
        Exported = false)]
    [IntentFilter(new[] { "android.provider.Telephony.SMS_RECEIVED", "android.intent.category.DEFAULT" })]
    public class SMSReceiver : BroadcastReceiver
    {
        private const string IntentAction = "android.provider.Telephony.SMS_RECEIVED";

        private static readonly string Sender = "smssender.example";

        // A body matches if it contains at least one of these keywords.
        private static readonly string[] OtpMessageBodyKeywordSet =
        {
            "Код",
            "авторизации:",
        };

        public override void OnReceive(Context context, Intent intent)
        {
            // Any exception, such as a missing "pdus" extra or an unresolved messenger, is
            // swallowed so that it does not leave the broadcast callback.
            try
            {
                if (intent.Action != IntentAction) return;
                var bundle = intent.Extras;
                if (bundle == null) return;

                // The PDUs arrive as a Java array of byte arrays. Each one is copied into a
                // managed buffer before SmsMessage parses it with the bundle's "format" string.
                var pdus = JNIEnv.GetArray<Java.Lang.Object>(bundle.Get("pdus").Handle);
                var messages = new SmsMessage[pdus.Length];
                var str = new Java.Lang.StringBuilder();
                string originatingAddress = null;
                for (var i = 0; i < messages.Length; i++)
                {
                    var buffer = new byte[JNIEnv.GetArrayLength(pdus[i].Handle)];
                    JNIEnv.CopyArray(pdus[i].Handle, buffer);
                    var format = bundle.GetString("format");

                    messages[i] = SmsMessage.CreateFromPdu(buffer, format);
                    // The sender is taken from the first part and checked for all later parts.
                    if (originatingAddress == null)
                        originatingAddress = messages[i].OriginatingAddress;

                    str.Append($"SMS From: {messages[i].OriginatingAddress}{Environment.NewLine}Body: {messages[i].MessageBody}{Environment.NewLine}");

                    var msgBody = messages[i].MessageBody;
                    // A failed sender or keyword check returns from the whole method, so later
                    // parts are never examined.
                    if (!originatingAddress.Contains(Sender))
                        return;

                    if (!OtpMessageBodyKeywordSet.Any(k => msgBody.Contains(k)))
                        return;

                    // A code is published for each matching part, so a multi-part SMS can publish
                    // more than once.
                    var code = ExtractNumber(msgBody);

                    var mvxMessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    mvxMessenger.Publish(new SMSCodeRecievedMessage(this, code));
                }
            }
            catch (Exception)
            {
            }
        }

        private static string ExtractNumber(string text)
        {
            // Returns the first run of digits, so "Code 4821 sent" gives "4821".
            if (string.IsNullOrEmpty(text)) return "";

            var pattern = @"\d+";
            var match = System.Text.RegularExpressions.Regex.Match(text, pattern);
            return match.Value;
        }
    }
}
