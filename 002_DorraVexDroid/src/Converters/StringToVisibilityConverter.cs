using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    /// <summary>
    /// Shows a view only while its string is neither null nor empty; otherwise the view is Gone.
    /// </summary>
    public class StringToVisibilityConverter : MvxValueConverter<string, ViewStates>
    {
        public static StringToVisibilityConverter Instance { get; } = new StringToVisibilityConverter();

        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value)
                ? ViewStates.Gone
                : ViewStates.Visible;
        }
    }
}
