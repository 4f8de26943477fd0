/*
 * Newtonsoft converter for DateTime and DateTime? fields that the API sends as text in several
 * fixed formats. Reading returns a token the reader already parsed as a date unchanged; otherwise
 * it tries each format in the invariant culture. Writing always uses one format.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace DorraVex.Core.Converters.Json
{
    /// <summary>
    /// Reads a date that the API sends as text ("yyyy-MM-dd", "dd.MM.yyyy", with or without a
    /// time); an empty or unreadable value reads as DateTime.MinValue.
    /// </summary>
    public class ParseDateTimeConverter : JsonConverter
    {
        private static readonly string[] Formats =
        {
            "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "dd.MM.yyyy", "dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm:ss"
        };

        public override bool CanConvert(Type objectType) => objectType == typeof(DateTime) || objectType == typeof(DateTime?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value is DateTime date)
            {
                return date;
            }

            var text = Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
            // The whole text must match one format exactly; a time without seconds passes only the
            // "dd.MM.yyyy HH:mm" form, and a null token becomes empty text, which matches nothing.
            if (DateTime.TryParseExact(text, Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
            {
                return parsed;
            }

            // Null, empty and unreadable values all give null for a nullable target and
            // DateTime.MinValue otherwise.
            return objectType == typeof(DateTime?) ? (object)null : DateTime.MinValue;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // This output format is also in Formats, so written values read back.
            writer.WriteValue(((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }
    }
}
