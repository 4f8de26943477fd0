/*
 * Groups parking items with their total area as text; the flats key holds the ParkingItemDto
 * array.
 */
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class GarageItemDto
    {
        [JsonProperty("area_all")]
        public string AreaAll { get; set; }
        [JsonProperty("flats")]
        public ParkingItemDto[] ParkingItems { get; set; }
    }
}
