/*
 * Maps a bool to a small chevron drawable resource ID: chevron_up_small when true,
 * chevron_down_small when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters.Mortgage
{
    public class ColapsSectionValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter,
                                       CultureInfo culture)
        {
            return value
                       ? Resource.Drawable.chevron_up_small
                       : Resource.Drawable.chevron_down_small;
        }
    }
}
