using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Class ListResultDto.
    /// </summary>
    public class ListResultDto
    {
        /// <summary>
        /// Gets or sets the objects.
        /// </summary>
        /// <value>The objects.</value>
        [JsonProperty("objects")]
        public Dictionary<string, LifeBlockDto> Objects { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>The count.</value>
        [JsonProperty("count")]
        public string Count { get; set; }

        /// <summary>
        /// Sent as a string like Count; callers must parse it and cope with null or non-numeric
        /// text.
        /// </summary>
        [JsonProperty("count_obj")]
        public string CountObjects { get; set; }
    }
}
