/*
 * Describes one flat within a deal: object, building and flat ids with their titles, the flat
 * number, a property type and a price.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class FlatDealDto
    {
        [JsonProperty("object_id")]
        public string ObjectId { get; set; }

        [JsonProperty("object_title")]
        public string ObjectTitle { get; set; }

        [JsonProperty("building_id")]
        public string BuildingId { get; set; }

        [JsonProperty("building_title")]
        public string BuildingTitle { get; set; }

        [JsonProperty("flat_id")]
        public string FlatId { get; set; }

        [JsonProperty("flat_number")]
        public string FlatNumber { get; set; }

        [JsonProperty("type")]
        public string PropertyType { get; set; }

        /// <summary>
        /// The only numeric field. It is non-nullable, so an absent price reads as 0.
        /// </summary>
        [JsonProperty("price")]
        public double Price { get; set; }
    }
}
