using Android.App;
using Android.Graphics;
using AndroidX.Core.Content;

namespace DorraVex.Droid.Utils
{
    public static class ResourceUtils
    {
        /// <summary>
        /// A colour resource, resolved with the application context, so a view holder needs no
        /// context of its own.
        /// </summary>
        public static Color GetColor(int colorResourceId)
            => new Color(ContextCompat.GetColor(Application.Context, colorResourceId));
    }
}
