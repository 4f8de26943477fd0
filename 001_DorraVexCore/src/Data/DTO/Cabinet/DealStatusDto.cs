/*
 * Pairs a status text with its colour string; deals hold arrays of these.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
	public class DealStatusDto
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("status_color")]
        public string StatusColor { get; set; }
    }
}
