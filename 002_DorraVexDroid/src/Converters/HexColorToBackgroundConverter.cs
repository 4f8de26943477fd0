/*
 * Turns a #RRGGBB string into a solid colour drawable. Any other length gives null.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    public class HexColorToBackgroundConverter : MvxValueConverter<string, Drawable>
    {
        protected override Drawable Convert(string value, Type targetType, object parameter,
                                            CultureInfo culture)
        {
            // Expects a non-null string. A 7-character value is passed to Color.ParseColor as it
            // is.
            if (value.Length == 7)
                return new ColorDrawable(Color.ParseColor(value));
            return null;
        }
    }
}
