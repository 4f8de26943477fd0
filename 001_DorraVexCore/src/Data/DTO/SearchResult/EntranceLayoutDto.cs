using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Эти классы используются при подборе квартиры в интерфейсы расстановки квартир
    /// !IMPORTANT! у js и страницы написанно хардкод допущение что в последних группах Дом->Подъезд->Квартиры одна
    /// смотреть addFlatSelectInterface и addFlatSelectInterfaceListView
    /// </summary>

    /// <summary>
    /// Результат пользовательской структуры идущий за этажи в подъезде
    /// Продолжение на вложенных классах EntranceLayoutDto и EntranceLayoutFlatDto
    /// </summary>
    public class EntranceLayoutGroupResultDto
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
                    string, EntranceLayoutDto>>> Buildings { get; set; } //нумерация этажей 
        #endregion
    }

    /// <summary>
    /// One floor: the whole-plan image plus the flats placed on it.
    /// </summary>
    public class EntranceLayoutDto
    {
        [JsonProperty("layout")]
        public string LayoutImage { get; set; } // Изображение целого плана дома
        [JsonProperty("area_all")]
        public double AreaAll { get; set; }
        /// <summary>
        /// Количество комнат
        /// </summary>
        [JsonProperty("num_rooms")]
        public string RoomType { get; set; }

        /// <summary>
        /// The key is "flats" even though the element type is named for a floor.
        /// </summary>
        [JsonProperty("flats")]
        public EntranceLayoutFloorDto[] Flats { get; set; }
    }

    /// <summary>
    /// One flat on a floor plan.
    /// </summary>
    public class EntranceLayoutFloorDto
    {
        /// <summary>
        /// Bound to "id" by name.
        /// </summary>
        public int Id { get; set; }
        [JsonProperty("totalcost")]
        public double TotalCost { get; set; }
        [JsonProperty("totalcost_base")]
        public double TotalCostBase { get; set; }
        /// <summary>
        /// Номер квартиры
        /// </summary>
        [JsonProperty("number")]
        public string Number { get; set; }
        /// <summary>
        /// Floor and Floors are ints, so a null or text value throws during deserialisation.
        /// </summary>
        [JsonProperty("floor")]
        public int Floor { get; set; }
        [JsonProperty("floors")]
        public int Floors { get; set; }
        [JsonProperty("status_id")]
        public string StatusId { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("status_color_rgb")]
        public string StatusColorRgb { get; set; }
        [JsonProperty("section")]
        public string Section { get; set; }
        // Пока пусто (решили не показывать)
        [JsonProperty("entrance_name")]
        public string EntranceName { get; set; }
        
    }
}
