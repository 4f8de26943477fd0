using System;
using System.Globalization;
using Newtonsoft.Json;

namespace DorraVex.Core.Converters.Json
{
    /// <summary>
    /// Reads a number that the API sends either as a number or as a string; an empty or
    /// unreadable value reads as 0.
    /// </summary>
    public class ParseStringToLongConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(long) || objectType == typeof(long?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return objectType == typeof(long?) ? (object)null : 0L;
            }

            var text = Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0L;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
