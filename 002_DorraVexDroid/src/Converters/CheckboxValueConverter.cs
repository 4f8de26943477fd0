/*
 * Maps a bound bool to a round checkbox drawable resource ID: round_yellow when true, round_white
 * when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    public class CheckboxValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value
                ? Resource.Drawable.round_yellow
                : Resource.Drawable.round_white;
        }
    }
}
