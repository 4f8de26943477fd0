/*
 * Holds two text values, status and getting, read from matching JSON keys.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class DealEcpDto
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("getting")]
        public string Getting { get; set; }
    }
}
