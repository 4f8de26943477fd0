/*
 * Turns a colour string into a drawable. It accepts either a #RRGGBB hex code or comma-separated
 * red, green and blue numbers.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Converters;
using Xamarin.Essentials;

namespace DorraVex.Droid.Converters
{
    public class CircleColorConverter : MvxValueConverter<string, Drawable>
    {
        protected override Drawable Convert(string value, Type targetType, object parameter,
                                            CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            if (value.First() == '#')
            {
                // Only #RRGGBB is parsed; any other hash form, such as #AARRGGBB or #RGB, gives
                // null.
                if (value.Length == 7)
                    return new ColorDrawable(Color.ParseColor(value));
                return null;
            }

            // Missing parts default to 0, and parts int.TryParse rejects also become 0. For
            // example, "10,x" gives red 10, green 0, blue 0.
            var rgb = value.Split(',');
            var r = rgb.FirstOrDefault() ?? "0";
            var g = rgb.ElementAtOrDefault(1) ?? "0";
            var b = rgb.ElementAtOrDefault(2) ?? "0";
            int.TryParse(r, out var red);
            int.TryParse(g, out var green);
            int.TryParse(b, out var blue);
            // Pure white is replaced by the circle_white drawable from the current activity rather
            // than a flat white fill.
            if (red == 255 && green == 255 && blue == 255)
                return Xamarin.Essentials.Platform.CurrentActivity.GetDrawable(Resource.Drawable.circle_white);

            return new ColorDrawable(new Color(red, green, blue));
        }
    }
}
