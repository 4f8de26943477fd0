/*
 * Maps one flat entry of the recents list from JSON, with its building, object, place in the
 * building, size, price, completion, images and status. Most ids and counts arrive as strings,
 * while floor, costs and area are numeric.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Recents
{
    public class RecentFlatDto
    {
        /// <summary>
        /// Id is virtual, so a derived class can override it.
        /// </summary>
        [JsonProperty("id")]
        public virtual string Id { get; set; }
        [JsonProperty("building_id")]
        public string BuildingId { get; set; }
        [JsonProperty("building_title")]
        public string BuildingTitle { get; set; }
        [JsonProperty("object_id")]
        public string ObjectId { get; set; }
        [JsonProperty("object_title")]
        public string ObjectTitle { get; set; }
        [JsonProperty("dev_header")]
        public string DevHeader { get; set; }
        [JsonProperty("entrance")]
        public string Entrance { get; set; }
        /// <summary>
        /// Floor is an int, but the building's floor count under "floors" is a string.
        /// </summary>
        [JsonProperty("floor")]
        public int Floor { get; set; }
        [JsonProperty("floors")]
        public string Floors { get; set; }
        [JsonProperty("studio")]
        public bool IsStudio { get; set; }
        [JsonProperty("num_rooms")]
        public string NumRooms { get; set; }
        /// <summary>
        /// Costs and area are doubles; totalcost and totalcost_base are separate values under
        /// separate keys.
        /// </summary>
        [JsonProperty("totalcost")]
        public double TotalCost { get; set; }
        [JsonProperty("number")]
        public string Number { get; set; }
        [JsonProperty("totalcost_base")]
        public double TotalCostBase { get; set; }
        [JsonProperty("area_all")]
        public double AreaAll { get; set; }
        [JsonProperty("date_completion")]
        public string DateCompletion { get; set; }
        [JsonProperty("completion_type")]
        public string CompletionType { get; set; }
        [JsonProperty("image")]
        public string Image { get; set; }
        [JsonProperty("floor_image")]
        public string FloorImage { get; set; }
        /// <summary>
        /// Status text, its id and its color all arrive as strings.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("status_id")]
        public string StatusId { get; set; }
        [JsonProperty("status_color_rgb")]
        public string StatusColor { get; set; }
    }
}
