using System;
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Проценты приходят от БУ как есть, то бишь в текстовом формате.
    /// </summary>
    public class ComplexCommissionResponseDto
    {
        /// <summary>
        /// Kept as text because the backend sends the percents as strings, so any numeric work must
        /// parse them first.
        /// </summary>
        [JsonProperty("percentFrom")]
        public string PercentFrom { get; set; }

        [JsonProperty("percentTo")]
        public string PercentTo { get; set; }

        /// <summary>
        /// Parsed through ParseDateTimeConverter rather than Newtonsoft's own date handling.
        /// </summary>
        [JsonProperty("date")]
        [JsonConverter(typeof(ParseDateTimeConverter))]
        public DateTime Date { get; set; }
    }
}
