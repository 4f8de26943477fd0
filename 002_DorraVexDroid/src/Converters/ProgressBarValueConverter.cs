/*
 * Multiplies a fraction by 100 for a progress bar, so 0.42 becomes 42. No clamping is applied.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DorraVex.Droid.Converters
{
    public class ProgressBarValueConverter : MvxValueConverter<float, float>
    {
        protected override float Convert(float arg, Type targetType, object parameter,
                                         CultureInfo culture)
        {
            return arg * 100;
        }
    }
}
