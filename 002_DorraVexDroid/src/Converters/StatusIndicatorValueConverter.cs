/*
 * Builds a small rounded-square colour swatch from an "r,g,b" string, using the same tolerant
 * parsing as the other RGB converters here.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Converters;
using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Converters
{
    /// <summary>
    /// Converts the RGB string indicator into smoth corners square with specified color
    /// </summary>
    public class StatusIndicatorValueConverter : MvxValueConverter<string, Drawable>
    {
        protected override Drawable Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or empty input gives null, not a swatch.
            if (string.IsNullOrEmpty(value))
                return null;

            // Missing or unparsable parts become 0, so "0,128" gives (0, 128, 0) and "abc" gives
            // black.
            var rgb = value.Split(',');
            var r = rgb.FirstOrDefault() ?? "0";
            var g = rgb.ElementAtOrDefault(1) ?? "0";
            var b = rgb.ElementAtOrDefault(2) ?? "0";
            int.TryParse(r, out var red);
            int.TryParse(g, out var green);
            int.TryParse(b, out var blue);
            var converted = new Color(red, green, blue);

            var background = new GradientDrawable();
            background.SetColor(converted);
            // A 2 dp radius rounds the square's corners only slightly.
            var cornerRadius = Application.Context.DpToPx(2);
            background.SetCornerRadius(cornerRadius);
            return background;
        }
    }
}
