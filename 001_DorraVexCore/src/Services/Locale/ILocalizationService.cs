/*
 * Sets the UI culture and looks up localized strings by resource and property name.
 */
using System.Globalization;

namespace DorraVex.Core.Services.Locale
{
    public interface ILocalizationService
    {
        void SetCurrentUICulture(CultureInfo currentUiCulture);
        string GetLocalizableString(string resourceName, string propertyName);
    }
}
