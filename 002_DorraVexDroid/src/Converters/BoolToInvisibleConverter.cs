/*
 * Maps a bound bool to view visibility. True shows the view; false makes it Invisible, which keeps
 * its layout space, unlike Gone.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    public class BoolToInvisibleConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool arg, Type targetType, object parameter,
                                              CultureInfo culture)
        {
            return arg
                       ? ViewStates.Visible
                       : ViewStates.Invisible;
        }
    }
}
