/*
 * Turns a plain function into a typed MvvmCross converter, so derived converters only pass a
 * static method to the base constructor.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DorraVex.Core.Converters
{
    /// <summary>
    /// One-way converter built from a conversion function.
    /// </summary>
    public class BaseValueConverter<TFrom, TTo> : MvxValueConverter<TFrom, TTo>
    {
        private readonly Func<TFrom, TTo> _convert;

        public BaseValueConverter(Func<TFrom, TTo> convert)
        {
            _convert = convert;
        }

        /// <summary>
        /// Target type, parameter and culture are ignored; the result depends on the value alone.
        /// </summary>
        protected override TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            return _convert(value);
        }
    }
}
