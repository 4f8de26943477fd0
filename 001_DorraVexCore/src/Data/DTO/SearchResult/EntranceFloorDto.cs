using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Результат пользовательской структуры для подбора квартиры в доме
    /// Отличия от EntranceLayoutDto в том, что здесь немного другие ключи
    /// И в это непосредственно сама информация о доме по этажам и т.д.
    /// </summary>
    public class EntranceFloorGroupResultDto
    {
        #region Json structure
        /// <summary>
        /// blocks - секция
        /// floors - этаж/а
        /// flats - квартира
        /// </summary>
        [JsonProperty("buildings")]
        public Dictionary<
            string,  //нумерация секций
            Dictionary<
                    string, // нумерация подъездов
                        Dictionary<
                            string, // нумерация этажей
                            Dictionary<
                                string, // нумерация квартир
                                EntranceFloorDto>>>> Buildings { get; set; }
        #endregion
    }

    /// <summary>
    /// One flat cell in the floor grid.
    /// </summary>
    public class EntranceFloorDto
    {
        public string Id { get; set; }
        /// <summary>
        /// Количество комнат
        /// </summary>
        [JsonProperty("num_rooms")]
        public string RoomType { get; set; } //Количество комнат
        /// <summary>
        /// Non-nullable doubles, so a null price or area in the reply makes deserialisation throw.
        /// </summary>
        [JsonProperty("area_all")]
        public double AreaAll { get; set; }
        [JsonProperty("totalcost")]
        public double TotalCost { get; set; } // Цена
        [JsonProperty("totalcost_base")]
        public double TotalCostBase { get; set; } // Цена
        /// <summary>
        /// Номер квартиры
        /// </summary>
        [JsonProperty("number")]        
        public string Number { get; set; }
        [JsonProperty("image")]
        public string Image { get; set; }
        /// <summary>
        /// A string here, while ComplexInfoDto reads status_id as an int.
        /// </summary>
        [JsonProperty("status_id")]
        public string StatusId { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("status_color_rgb")]
        public string StatusColorRgb { get; set; }
    }
}
