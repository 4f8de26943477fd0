/*
 * Turns a comma-separated "r,g,b" string into a solid colour drawable. It is exposed through a
 * static Instance and a static Convert method.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using DorraVex.Core.Converters;

namespace DorraVex.Droid.Converters
{
    public class RgbColorToBackgroundDrawableConverter : BaseValueConverter<string, Drawable>
	{
        public static RgbColorToBackgroundDrawableConverter Instance { get; } = new RgbColorToBackgroundDrawableConverter(arg => Convert(arg));

        protected RgbColorToBackgroundDrawableConverter(Func<string, Drawable> convert) : base(convert)
        {
        }

        public static Drawable Convert(string arg)
        {
            // Null or empty input gives null.
            if (string.IsNullOrEmpty(arg))
                return null;

            // Missing parts default to 0 and parts int.TryParse rejects become 0, so "200,100"
            // gives (200, 100, 0). Spaces around a number are accepted by int.TryParse.
            var rgb = arg.Split(',');
            var r = rgb.FirstOrDefault() ?? "0";
            var g = rgb.ElementAtOrDefault(1) ?? "0";
            var b = rgb.ElementAtOrDefault(2) ?? "0";
            int.TryParse(r, out var red);
            int.TryParse(g, out var green);
            int.TryParse(b, out var blue);
            return new ColorDrawable(new Color(red, green, blue));
        }
    }
}
