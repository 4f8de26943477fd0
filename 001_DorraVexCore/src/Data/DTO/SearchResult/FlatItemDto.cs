/*
 * Maps one flat in a search result list. Id, entrance, room count, floor and floor total are longs
 * read through ParseStringToLongConverter, and the two images are Uri values. Prices, areas,
 * coordinates and dates stay the strings received. FlatsResultDto carries a list of these entries.
 */
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;
using System;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class FlatItemDto
    {
        [JsonProperty("id")]
        [JsonConverter(typeof(ParseStringToLongConverter))]
        public long Id { get; set; }
        /// <summary>
        /// Newtonsoft turns the JSON string into a Uri, and a null value leaves the property null.
        /// </summary>
        [JsonProperty("flat_image")]
        public Uri FlatImage { get; set; }
        [JsonProperty("floor_image")]
        public Uri FloorImage { get; set; }
        [JsonProperty("case_title")]
        public string CaseTitle { get; set; }

        [JsonProperty("object_title")]
        public string ObjectTitle { get; set; }
        [JsonProperty("entrance")]
        [JsonConverter(typeof(ParseStringToLongConverter))]
        public long Entrance { get; set; }

        /// <summary>
        /// Studio is a flag separate from NumRooms; a missing studio key reads as false.
        /// </summary>
        [JsonProperty("studio")]
        public bool IsStudio { get; set; }

        [JsonProperty("num_rooms")]
        [JsonConverter(typeof(ParseStringToLongConverter))]
        public long NumRooms { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }
        [JsonProperty("floor")]
        [JsonConverter(typeof(ParseStringToLongConverter))]
        public long Floor { get; set; }
        [JsonProperty("floors")]
        [JsonConverter(typeof(ParseStringToLongConverter))]
        public long Floors { get; set; }
        /// <summary>
        /// Это строка потому что на этапе парсинга она строка
        /// А на слое где вы собираетесь ее обрабатывать она становиться double и все ломается
        /// </summary>
        [JsonProperty("totalcost")]
        public string TotalCost { get; set; }
        /// <summary>
        /// The base price is held as text for the same reason as TotalCost.
        /// </summary>
        [JsonProperty("totalcost_base")]
        public string TotalCostBase { get; set; }
        [JsonProperty("area")]
        public string Area { get; set; }
        [JsonProperty("subway")]
        public string Subway { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("latitude")]
        public string Latitude { get; set; }
        [JsonProperty("longitude")]
        public string Longitude { get; set; }
        [JsonProperty("area_all")]
        public string AreaAll { get; set; }
        [JsonProperty("area_living")]
        public string AreaLiving { get; set; }
        [JsonProperty("area_kitchen")]
        public string AreaKitchen { get; set; }
        [JsonProperty("area_hall")]
        public string AreaHall { get; set; }
        [JsonProperty("date_completion")]
        public string DateCompletion { get; set; }
        [JsonProperty("completion_type")]
        public string CompletionType { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("status_id")]
        public string StatusId { get; set; }
        /// <summary>
        /// StatusColor reads status_color_rgb; the other DTOs name this field StatusColorRgb.
        /// </summary>
        [JsonProperty("status_color_rgb")]
        public string StatusColor { get; set; }
    }
}
