/*
 * Holds the full card of one flat or parking place as read from JSON. ComplexInfoDto carries
 * location, areas, prices, status, parking, media, advantages and mortgage offers, and
 * AdvantagesFlatRecordDto holds one entry of the advantages_flat array. Most numeric values arrive
 * and stay as strings, while the object id, status id and flags are typed. ComplexInfoResultDto
 * wraps this type under "flat" and CarPlaceInfoDto under "car_place".
 */
using Newtonsoft.Json;
using DorraVex.Core.Data.DTO.MortgageSelection;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class ComplexInfoDto
    {
        /// <summary>
        /// Id has no attribute, so it binds by name; it is a string, while ObjectId is an int.
        /// </summary>
        public string Id { get; set; }
        [JsonProperty("building_id")]
        public string BuildingId { get; set; }
        [JsonProperty("building_title")]
        public string BuildingTitle { get; set; }
        [JsonProperty("object_id")]
        public int ObjectId { get; set; }
        public string Entrance { get; set; }
        public string Floor { get; set; }
        public string Number { get; set; }
        [JsonProperty("floors")]
        public string TotalFloors { get; set; }
        [JsonProperty("totalcost")]
        public string TotalCost { get; set; }
        [JsonProperty("totalcost_base")]
        public string TotalCostBase { get; set; }
        /// <summary>
        /// Like the other unattributed members, Commision binds to the key that matches its name as
        /// spelled, ignoring case when read.
        /// </summary>
        public string Commision { get; set; }
        public string Area { get; set; }
        public string Subway { get; set; }
        public string Address { get; set; }
        [JsonProperty("area_all")]
        public string AreaAll { get; set; }
        [JsonProperty("area_living")]
        public string AreaLiving { get; set; }
        [JsonProperty("area_kitchen")]
        public string AreaKitchen { get; set; }
        [JsonProperty("area_hall")]
        public string AreaHall { get; set; }
        [JsonProperty("ceiling_height")]
        public string CeilingHeight { get; set; }
        [JsonProperty("ceiling_height_from")]
        public string CeilingHeightFrom { get; set; }
        [JsonProperty("ceiling_height_to")]
        public string CeilingHeightTo { get; set; }
        public string Balcony { get; set; }
        public string Finished { get; set; }
        public string Osi { get; set; }
        /// <summary>
        /// Image holds one link and Images the full list; either key can be missing independently,
        /// leaving null.
        /// </summary>
        [JsonProperty("image")]
        public string Image { get; set; }
        [JsonProperty("images")]
        public List<string> Images { get; set; }
        [JsonProperty("floor_image")]
        public string FloorImage { get; set; }
        [JsonProperty("view_window")]
        public string ViewWindow { get; set; }
        /// <summary>
        /// Это строка пока, так как при парсинге она отстается строкой
        /// А при треккинге ломает всю систему
        /// </summary>
        [JsonProperty("latitude")]
        public string Latitude { get; set; }
        /// <summary>
        /// Longitude is held as text like Latitude, so both coordinates need parsing before numeric
        /// use.
        /// </summary>
        [JsonProperty("longitude")]
        public string Longitude { get; set; }
        [JsonProperty("object_title")]
        public string ObjectTitle { get; set; }
        /// <summary>
        /// A missing isEBooking key leaves false, so absent data reads the same as not bookable
        /// online.
        /// </summary>
        [JsonProperty("isEBooking")]
        public bool IsAvailableOnlineBooking { get; set; }
        /// <summary>
        /// StatusId is an int here but a string in the flat list DTOs; a JSON null for it fails
        /// deserialization.
        /// </summary>
        [JsonProperty("status_id")]
        public int StatusId { get; set; }
        public string Status { get; set; }
        [JsonProperty("status_color_rgb")]
        public string StatusColorRgb { get; set; }
        [JsonProperty("completion_type")]
        public string CompletionType { get; set; }
        [JsonProperty("parking_type")]
        public string ParkingType { get; set; }
        [JsonProperty("car_lift")]
        public bool CarLift { get; set; }
        [JsonProperty("car_lift_price")]
        public string CarLiftPrice { get; set; }
        [JsonProperty("num_rooms")]
        public string RoomType { get; set; }
        [JsonProperty("dev_header")]
        public string Developer { get; set; }
        [JsonProperty("building_presentation")]
        public string BuildingPresentationUrl { get; set; }
        [JsonProperty("presentation")]
        public string CommercialPresentationUrl { get; set; }
        /// <summary>
        /// advantages_flat holds records with id and title, while advantages is a plain string
        /// array.
        /// </summary>
        [JsonProperty("advantages_flat")]
        public AdvantagesFlatRecordDto[] AdvantagesFlat { get; set; }
        [JsonProperty("advantages")]
        public string[] Advantages { get; set; }
        [JsonProperty("date_keys")]
        public string DateKeys { get; set; }
        [JsonProperty("date_keys_info")]
        public string DateKeysInfo { get; set; }
        /// <summary>
        /// mortgage maps onto MortgageShortInfoDto records from the MortgageSelection namespace.
        /// </summary>
        [JsonProperty("mortgage")]
        public MortgageShortInfoDto[] TopMortgageOffers { get; set; }
        [JsonProperty("has_commission")]
        public bool HasCommission { get; set; }
        /// <summary>
        /// Заполняется если это Дом или нет под отделку
        /// и в настройках пользователя по фильтрам стоит значение commercial
        /// </summary>
        [JsonProperty("has_finish_additional_order")]
        public bool HasFinishAdditionalOrder { get; set; }

    }
    #region AdvantagesFlatPessel
    /// <summary>
    /// One advantages_flat entry; its lower-case property names match the JSON keys directly.
    /// </summary>
    public class AdvantagesFlatRecordDto
    {
        public string id { get; set; }
        public string title { get; set; }
    }
    #endregion
}
