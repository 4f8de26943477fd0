using Android.App;
using Android.Content;
using DorraVex.Core.Interfaces;

namespace DorraVex.Droid.Services
{
    /// <summary>
    /// Hands links, numbers and addresses to the apps that open them. Callers may run on any
    /// thread, so the intents are started from the application context as new tasks.
    /// </summary>
    public class PlatformActionService : IPlatformAction
    {
        public void OpenUrl(string url)
        {
            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
        }

        /// <summary>
        /// Opens the dialer with the number filled in; the user places the call.
        /// </summary>
        public void OpenDial(string phone)
        {
            StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + phone)));
        }

        public void OpenEmail(string email)
        {
            StartActivity(new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + email)));
        }

        /// <summary>
        /// The app's page in the Play Store app, or on the web where that app is missing.
        /// </summary>
        public void OpenAppStore()
        {
            var packageName = Application.Context.PackageName;

            if (!StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + packageName))))
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + packageName)));
            }
        }

        /// <summary>
        /// Returns false when no app on the device handles the intent.
        /// </summary>
        private static bool StartActivity(Intent intent)
        {
            intent.AddFlags(ActivityFlags.NewTask);

            try
            {
                Application.Context.StartActivity(intent);
                return true;
            }
            catch (ActivityNotFoundException)
            {
                return false;
            }
        }
    }
}
