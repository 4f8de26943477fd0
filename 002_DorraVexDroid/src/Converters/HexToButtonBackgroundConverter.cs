/*
 * Builds a rounded solid-colour GradientDrawable from a hex string. Only #RRGGBB values produce a
 * drawable.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Converters;
using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Converters
{
    /// <summary>
    /// Converts the hex color string to radius (25) background with color of the hex string
    /// </summary>
    public class HexToButtonBackgroundConverter : MvxValueConverter<string, Drawable>
    {
        protected override Drawable Convert(string value, Type targetType, object parameter,
                                            CultureInfo culture)
        {
            // The value must not be null. Any length other than 7 gives null rather than a
            // background.
            if (value.Length == 7)
            {
                var color = Color.ParseColor(value);
                var background = new GradientDrawable();
                background.SetColor(color);
                // DpToPx turns the 25 dp figure into the value passed to SetCornerRadius, which
                // takes pixels.
                var cornerRadius = Application.Context.DpToPx(25);
                background.SetCornerRadius(cornerRadius);
                return background;
            }
            return null;
        }
    }
}
