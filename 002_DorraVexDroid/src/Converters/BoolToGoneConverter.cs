using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    /// <summary>
    /// False maps to Gone, so the view takes no space in the layout.
    /// </summary>
    public class BoolToGoneConverter : MvxValueConverter<bool, ViewStates>
    {
        public static BoolToGoneConverter Instance { get; } = new BoolToGoneConverter();

        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value
                ? ViewStates.Visible
                : ViewStates.Gone;
        }
    }
}
