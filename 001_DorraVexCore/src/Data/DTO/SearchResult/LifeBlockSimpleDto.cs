using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Flat summary row for one housing complex in a search list; prices, areas and completion
    /// dates come as min/max pairs covering the flats counted in Count.
    /// </summary>
    public class LifeBlockSimpleDto
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Raw header text from the service for the developer; kept as received, with no parsing
        /// done here.
        /// </summary>
        [JsonProperty("dev_header")]
        public string DevHeader { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image.</value>
        [JsonProperty("image")]
        public string Image { get; set; }

        /// <summary>
        /// Gets or sets the name of the area.
        /// </summary>
        /// <value>The name of the area.</value>
        [JsonProperty("area_name")]
        public string AreaName { get; set; }

        /// <summary>
        /// Gets or sets the color of the subway name.
        /// </summary>
        /// <value>The color of the subway name.</value>
        [JsonProperty("subway_color")]
        public string SubwayColor { get; set; }

        /// <summary>
        /// Hex form of the line colour, sent alongside SubwayColor, so a view can use it without
        /// parsing a colour name.
        /// </summary>
        [JsonProperty("subway_color_hex")]
        public string SubwayColorHex { get; set; }

        /// <summary>
        /// Gets or sets the name of the subway station.
        /// </summary>
        /// <value>The name of the subway station.</value>
        [JsonProperty("subway_station_name")]
        public string SubwayStationName { get; set; }

        /// <summary>
        /// Gets or sets the subway distance.
        /// </summary>
        /// <value>The subway distance.</value>
        [JsonProperty("subway_distance")]
        public string SubwayDistance { get; set; }

        /// <summary>
        /// Gets or sets the movement item.
        /// </summary>
        /// <value>The movement item.</value>
        [JsonProperty("movement_item")]
        public string MovementItem { get; set; }

        /// <summary>
        /// Gets or sets the name of the movement type.
        /// </summary>
        /// <value>The name of the movement type.</value>
        [JsonProperty("movement_type_name")]
        public string MovementTypeName { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>The count.</value>
        [JsonProperty("cnt")]
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the cost max.
        /// </summary>
        /// <value>The cost max.</value>
        [JsonProperty("cost_max")]
        public double CostMax { get; set; }

        /// <summary>
        /// Gets or sets the cost min.
        /// </summary>
        /// <value>The cost min.</value>
        [JsonProperty("cost_min")]
        public double CostMin { get; set; }

        /// <summary>
        /// Gets or sets the price max.
        /// </summary>
        /// <value>The price max.</value>
        [JsonProperty("price_max")]
        public double PriceMax { get; set; }

        /// <summary>
        /// Gets or sets the price min.
        /// </summary>
        /// <value>The price min.</value>
        [JsonProperty("price_min")]
        public double PriceMin { get; set; }

        /// <summary>
        /// Gets or sets the area all max.
        /// </summary>
        /// <value>The area all max.</value>
        [JsonProperty("area_all_max")]
        public double AreaAllMax { get; set; }

        /// <summary>
        /// Gets or sets the area all min.
        /// </summary>
        /// <value>The area all min.</value>
        [JsonProperty("area_all_min")]
        public double AreaAllMin { get; set; }

        /// <summary>
        /// Gets or sets the date completion min.
        /// </summary>
        /// <value>The date completion min.</value>
        [JsonProperty("date_completion_min")]
        public string DateCompletionMin { get; set; }

        /// <summary>
        /// Gets or sets the date completion max.
        /// </summary>
        /// <value>The date completion max.</value>
        [JsonProperty("date_completion_max")]
        public string DateCompletionMax { get; set; }

        /// <summary>
        /// Gets or sets the type of the completion.
        /// </summary>
        /// <value>The type of the completion.</value>
        [JsonProperty("completion_type")]
        public string CompletionType { get; set; }

        /// <summary>
        /// Nullable so that a response without "view_count" stays null instead of reading as zero
        /// views.
        /// </summary>
        [JsonProperty("view_count")]
        public int? ViewCount { get; set; }
    }
}
