/*
 * Picks one of two outline drawables for a bool flag, loading it from the current top activity
 * resolved through the MvvmCross IoC container.
 */
using System;
using System.Globalization;
using Android.Graphics.Drawables;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;

namespace DorraVex.Droid.Converters
{
    public class SelectedBackgroundValueConverter : MvxValueConverter<bool, Drawable>
    {
        protected override Drawable Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            var ca = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // With no current activity there is no context to load from, so null is returned.
            // Otherwise true gives image_outline and false gives image_outline_white.
            if (ca == null)
                return null;

            return value
                ? ca.BaseContext.GetDrawable(Resource.Drawable.image_outline)
                : ca.BaseContext.GetDrawable(Resource.Drawable.image_outline_white);
        }
    }
}
