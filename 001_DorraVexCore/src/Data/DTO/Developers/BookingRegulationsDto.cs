/*
 * Holds booking rules grouped two levels deep, plus a flat list of strings read from the key
 * important.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Developers
{
    public class BookingRegulationsDto
    {
        /// <summary>
        /// Both dictionary levels take their keys from JSON object property names, so
        /// {"a":{"b":[...]}} is read as List["a"]["b"]; if the key list is absent, List stays null.
        /// </summary>
        [JsonProperty("list")]
        public Dictionary<string, Dictionary<string, List<BookingRegulationDto>>> List { get; set; }

        [JsonProperty("important")]
        public List<string> Important { get; set; }
    }
}
