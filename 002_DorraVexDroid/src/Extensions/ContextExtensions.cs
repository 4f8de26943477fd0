/*
 * Converts between pixels and density-independent pixels using the display density; for example,
 * density 2.0 turns 48 dp into 96 px.
 */
using Android.Content;

namespace DorraVex.Droid.Extensions
{
    public static class ContextExtensions
    {
        public static float PxToDp(this Context context, float px)
            => px / context.Resources.DisplayMetrics.Density;

        public static float DpToPx(this Context context, float dp)
            => dp * context.Resources.DisplayMetrics.Density;
    }
}
