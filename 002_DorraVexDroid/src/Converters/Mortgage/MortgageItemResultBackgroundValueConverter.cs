/*
 * Gives alternating row colours: odd items get the light grey-blue (242, 245, 249), others plain
 * white. The MvvmCross base class turns the result into the platform colour.
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace DorraVex.Droid.Converters.Mortgage
{
    public class MortgageItemResultBackgroundValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool isOddItem, object parameter, CultureInfo culture)
        {
            return isOddItem ? Color.FromArgb(242, 245, 249) : Color.White;
        }
    }
}
