/*
 * Reads a parking search reply, where "flats" maps string keys to arrays of parking spaces and the
 * totals are sent as strings. Each ParkingItemDto keeps most values, including costs, areas and
 * coordinates, as the strings the reply sends, so callers must parse them before any arithmetic or
 * numeric sorting. Floors is the exception and is turned into a long by
 * ParseStringToLongConverter, while Id and the two flags bind directly to int and bool.
 */
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;
using System.Collections.Generic;
namespace DorraVex.Core.Data.DTO.SearchResult
{
	public class ParkingResultDto
	{
		/// <summary>
		/// Each string key holds an array, so one key can carry several parking spaces.
		/// </summary>
		[JsonProperty("flats")]
        public Dictionary<string, ParkingItemDto[]> ParkingItems { get; set; }

		[JsonProperty("count")]
		public string Count { get; set; }

		[JsonProperty("count_obj")]
		public string CountObjects { get; set; }
	}

    public class ParkingItemDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("status_id")]
		public string StatusId { get; set; }

        [JsonProperty("status_color_rgb")]
        public string StatusColor { get; set; }

        [JsonProperty("flat_image")]
        public string FlatImage { get; set; }

        [JsonProperty("floor_image")]
        public string FloorImage { get; set; }

        [JsonProperty("section")]
        public string Section { get; set; }

        [JsonProperty("garage_section")]
        public string GarageSection { get; set; }

        [JsonProperty("case_title")]
        public string CaseTitle { get; set; }

		[JsonProperty("object_title")]
		public string ObjectTitle { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("floor")]
        public string Floor { get; set; }

        /// <summary>
        /// The "floors" value goes through ParseStringToLongConverter rather than through
        /// Newtonsoft's default number handling.
        /// </summary>
        [JsonProperty("floors")]
		[JsonConverter(typeof(ParseStringToLongConverter))]
		public long Floors { get; set; }

		[JsonProperty("totalcost")]
		public string TotalCost { get; set; }

		[JsonProperty("totalcost_base")]
		public string TotalCostBase { get; set; }

		[JsonProperty("area_all")]
		public string AreaAll { get; set; }

		[JsonProperty("area")]
		public string Area { get; set; }

		[JsonProperty("subway")]
		public string Subway { get; set; }

		[JsonProperty("address")]
		public string Address { get; set; }

		/// <summary>
		/// Unlike the map DTOs, which use doubles, these coordinates are strings and must be
		/// converted before any geometry.
		/// </summary>
		[JsonProperty("latitude")]
		public string Latitude { get; set; }

		[JsonProperty("longitude")]
		public string Longitude { get; set; }

		[JsonProperty("date_completion")]
		public string DateCompletion { get; set; }

		[JsonProperty("completion_type")]
		public string CompletionType { get; set; }

		/// <summary>
		/// A missing "car_lift" or "has_commission" key leaves the matching flag false.
		/// </summary>
		[JsonProperty("car_lift")]
		public bool CarLift { get; set; }

		[JsonProperty("car_lift_price")]
		public string CarLiftPrice { get; set; }

		[JsonProperty("has_commission")]
		public bool HasCommission { get; set; }
	}
}
