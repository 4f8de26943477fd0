/*
 * Describes a booking as a booking number plus a list of flats. Each flat carries building,
 * object, layout, price, area, completion and status fields read from snake_case JSON keys. Client
 * id, name and phone come from the base type, so one JSON object fills both levels. Most flat
 * measures, including cost, floor, rooms and areas, are kept as text rather than numbers, so
 * callers must parse them before comparing or summing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <inheritdoc />
    /// <summary>
    /// Dto класса Booking
    /// </summary>
    public sealed class BookingDto : BaseBookingDto
    {
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft matches it by property name, and that match ignores
        /// case.
        /// </summary>
        public int Bid { get; set; }

        /// <summary>
        /// Also bound by name. It stays null when the key is absent, so check it for null before
        /// iterating.
        /// </summary>
        public List<Flat> Flats { get; set; }

        /// <inheritdoc />
        /// <summary>
        /// Dto класса Flat
        /// </summary>
        public sealed class Flat
        {
            [JsonProperty("id")]
            public int Id { get; set; }

            /// <summary>
            /// Distinct from Id: the two come from separate keys and need not be equal.
            /// </summary>
            [JsonProperty("flat_id_ik")]
            public int FlatId { get; set; }

            [JsonProperty("building_id")]
            public int BuildingId { get; set; }

            [JsonProperty("building_title")]
            public string BuildingTitle { get; set; }

            [JsonProperty("object_id")]
            public int ObjectId { get; set; }

            [JsonProperty("ext_object_id")]
            public int ExtObjectId { get; set; }

            [JsonProperty("object_title")]
            public string ObjectTitle { get; set; }

            /// <summary>
            /// The property name differs from its key, so renaming the property is harmless, but
            /// changing the key string changes what gets bound.
            /// </summary>
            [JsonProperty("dev_header")]
            public string Developer { get; set; }

            [JsonProperty("entrance")]
            public string Entrance { get; set; }

            [JsonProperty("floor")]
            public string Floor { get; set; }

            [JsonProperty("floors")]
            public string Floors { get; set; }

            [JsonProperty("studio")]
            public bool FlatStudio { get; set; }

            [JsonProperty("num_rooms")]
            public string FlatNumRooms { get; set; }

            [JsonProperty("number")]
            public string Number { get; set; }

            [JsonProperty("totalcost")]
            public string FlatTotalCost { get; set; }

            [JsonProperty("area")]
            public string Area { get; set; }

            [JsonProperty("area_all")]
            public string FlatAreaAll { get; set; }

            [JsonProperty("area_living")]
            public string FlatAreaLiving { get; set; }

            [JsonProperty("area_kitchen")]
            public string FlatAreaKitchen { get; set; }

            [JsonProperty("area_hall")]
            public string FlatAreaHall { get; set; }

            [JsonProperty("ceiling_height")]
            public string CeilingHeight { get; set; }

            [JsonProperty("building_type")]
            public string BuildingType { get; set; }

            [JsonProperty("image")]
            public string Image { get; set; }

            [JsonProperty("floor_mage")]
            public string FloorImage { get; set; }

            [JsonProperty("date_completion")]
            public string DateCompletion { get; set; }

            [JsonProperty("completion_type")]
            public string FlatCompletionType { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("status_id")]
            public string StatusId { get; set; }

            /// <summary>
            /// Read from status_color_rgb rather than the status_color key that the deal status
            /// types use.
            /// </summary>
            [JsonProperty("status_color_rgb")]
            public string StatusColor { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }
        }
    }
}
