using System.Collections.Generic;

using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Class ListResultCommercialDto.
    /// </summary>
    public class ListResultCommercialDto
    {
        /// <summary>
        /// Gets or sets the objects.
        /// </summary>
        /// <value>The objects.</value>
        [JsonProperty("objects")]
        public Dictionary<string, LifeBlockCommercialDto> Objects { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>The count.</value>
        [JsonProperty("count")]
        public string Count { get; set; }
    }
}
