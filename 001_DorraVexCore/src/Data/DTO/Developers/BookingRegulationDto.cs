/*
 * Holds a single booking rule as three strings (title, value and description), each bound to the
 * lowercase JSON key of the same name.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Developers
{
    public class BookingRegulationDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
