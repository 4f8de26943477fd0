/*
 * Shows a view only once phone input holds more than a bare "+7" prefix. The converter is reached
 * through a static Instance or the static Convert method.
 */
using System;
using Android.Views;
using DorraVex.Core.Converters;

namespace DorraVex.Droid.Converters
{
    public class PhoneInputToVisibilityConverter : BaseValueConverter<string, ViewStates>
    {
        private static PhoneInputToVisibilityConverter instance;
        /// <summary>
        /// A single shared instance, created on first access.
        /// </summary>
        public static PhoneInputToVisibilityConverter Instance => instance ?? (instance = new PhoneInputToVisibilityConverter(Convert));

        protected PhoneInputToVisibilityConverter(Func<string, ViewStates> convert) : base(Convert)
        {
        }

        public static new ViewStates Convert(string arg)
        {
            // Empty text and the prefix stages "+", "+7" and "+7 " hide the view, while "+7 9"
            // shows it. The argument must be non-null.
            if (arg.Length > 0 && arg != "+" && arg != "+7" && arg != "+7 ")
                return ViewStates.Visible;

            return ViewStates.Invisible;
        }
    }
}
