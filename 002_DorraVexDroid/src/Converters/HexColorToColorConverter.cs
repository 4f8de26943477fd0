/*
 * Parses a colour string straight into an Android Color with Color.ParseColor, with no length or
 * empty check beforehand.
 */
using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    public class HexColorToColorConverter : MvxValueConverter<string, Color>
    {
        protected override Color Convert(string value, Type targetType, object parameter,
                                         CultureInfo culture)
        {
            return Color.ParseColor(value);
        }
    }
}
