/*
 * Sets the culture on resource types and reads strings from them by reflection, keeping the types
 * in the order given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace DorraVex.Core.Services.Locale
{
	public class LocalizationService : ILocalizationService
    {
        public List<Type> Resources { get; }

        public LocalizationService(params Type[] resources)
        {
            Resources = resources.ToList();
        }

        public void SetCurrentUICulture(CultureInfo currentUiCulture)
        {
            // Each type must declare a Culture property, since a missing one is dereferenced as
            // null; the type itself is passed as the target.
            Resources.ForEach(resource => resource
                .GetTypeInfo()
                .GetDeclaredProperty("Culture")
                .SetValue(resource, currentUiCulture));
        }

        public string GetLocalizableString(string resourceName, string propertyName)
        {
            string localizableString = string.Empty;

            // Get type of the specified resource
            var resource = Resources.FirstOrDefault(x => x.Name.StartsWith(resourceName, StringComparison.OrdinalIgnoreCase));

            // Get property of type
            if (resource != null)
            {
                // An unknown property or a non-string value gives null, while an unmatched
                // resource keeps the empty string.
                localizableString = resource
                    .GetTypeInfo()
                    .GetDeclaredProperty(propertyName)
                    ?.GetValue(resource) as string;
            }

            return localizableString;
        }
    }
}
