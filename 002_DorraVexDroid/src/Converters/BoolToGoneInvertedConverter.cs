using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    /// <summary>
    /// The reverse of BoolToGoneConverter: true maps to Gone and false to Visible.
    /// </summary>
    public class BoolToGoneInvertedConverter : MvxValueConverter<bool, ViewStates>
    {
        public static BoolToGoneInvertedConverter Instance { get; } = new BoolToGoneInvertedConverter();

        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value
                ? ViewStates.Gone
                : ViewStates.Visible;
        }
    }
}
