/*
 * Maps a bool to a chevron drawable resource ID: chevron_up when true, chevron_down when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    public class ExpandIconValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter,
                                       CultureInfo culture)
        {
            return value
                       ? Resource.Drawable.chevron_up
                       : Resource.Drawable.chevron_down;
        }
    }
}
