using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Class ObjectDto.
    /// </summary>
    public sealed class ObjectDto
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the dev header.
        /// </summary>
        /// <value>The dev header.</value>
        [JsonProperty("dev_header")]
        public string DevHeader { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the name of the area.
        /// </summary>
        /// <value>The name of the area.</value>
        [JsonProperty("area_name")]
        public string AreaName { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the name of the subway station.
        /// </summary>
        /// <value>The name of the subway station.</value>
        [JsonProperty("subway_station_name")]
        public string SubwayStationName { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>The count.</value>
        [JsonProperty("cnt")]
        public string Count { get; set; }

        /// <summary>
        /// Gets or sets the type of the completion.
        /// </summary>
        /// <value>The type of the completion.</value>
        [JsonProperty("completion_type")]
        public string CompletionType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has panoramas.
        /// </summary>
        /// <value><c>true</c> if this instance has panoramas; otherwise, <c>false</c>.</value>
        [JsonProperty("has_panorama")]
        public bool HasPanoramas { get; set; }

        /// <summary>
        /// Gets or sets the panoramas.
        /// </summary>
        /// <value>The panoramas.</value>
        [JsonProperty("panoramas")]
        public string Panoramas { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has finished.
        /// </summary>
        /// <value><c>true</c> if this instance has finished; otherwise, <c>false</c>.</value>
        [JsonProperty("has_finished")]
        public bool HasFinished { get; set; }

        /// <summary>
        /// Gets or sets the technical description.
        /// </summary>
        /// <value>The technical description.</value>
        [JsonProperty("technical_description")]
        public string TechnicalDescription { get; set; }

        /// <summary>
        /// Structured form of the technical description as name/value rows, delivered next to the
        /// plain text field.
        /// </summary>
        [JsonProperty("technical_description_arr")]
        public List<NameValuePair> TechnicalDescriptionArr { get; set; }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>The latitude.</value>
        [JsonProperty("lat")]
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>The longitude.</value>
        [JsonProperty("lon")]
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the cost min.
        /// </summary>
        /// <value>The cost min.</value>
        [JsonProperty("price_min")]
        public double? CostMin { get; set; }

        /// <summary>
        /// Gets or sets the presentations.
        /// </summary>
        /// <value>The presentations.</value>
        [JsonProperty("presentations")]
        public Dictionary<string, string> Presentations { get; set; }

        /// <summary>
        /// Gets or sets the photos.
        /// </summary>
        /// <value>The photos.</value>
        public List<Photo> Photos { get; set; }

        /// <summary>
        /// Buildings keyed by the string keys of the JSON object, not by a list position.
        /// </summary>
        [JsonProperty("buildings")]
        public Dictionary<string, BuildingDto> Buildings { get; set; }

        /// <summary>
        /// No JsonProperty, so it binds to "Advantages" by Json.NET's case-insensitive name
        /// matching.
        /// </summary>
        public List<string> Advantages { get; set; }

        [JsonProperty("has_web_cam")]
        public bool HasWebCamera { get; set; }

        [JsonProperty("has_constructions")]
        public bool HasConstructionProgress { get; set; }

        /// <summary>
        /// Array of the mortgage offers the service returns for this object; null when "mortgage"
        /// is absent.
        /// </summary>
        [JsonProperty("mortgage")]
        public MortgageShortInfoDto[] TopMortgageOffers { get; set; }

        /// <summary>
        /// Only the image link is read from each photo entry; other fields are dropped on
        /// deserialization.
        /// </summary>
        public sealed class Photo
        {
            /// <summary>
            /// Gets or sets the image.
            /// </summary>
            /// <value>The image.</value>
            public string Image { get; set; }
        }
    }
}
