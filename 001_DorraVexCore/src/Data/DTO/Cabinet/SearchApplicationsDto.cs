using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса запроса поиска сделок
    /// </summary>
    public class SearchApplicationsDto
    {
        [JsonProperty("fio")]
        public string Fio { get; set; }

        [JsonProperty("client_ids")]
        public int[] ClientIds { get; set; }

        /// <summary>
        /// Start and end as "dd.MM.yyyy"; null for no period restriction.
        /// </summary>
        [JsonProperty("period")]
        public string[] Period { get; set; }

        /// <summary>
        /// Field name and direction, "asc" or "desc".
        /// </summary>
        [JsonProperty("sort")]
        public string[] Sort { get; set; }

        [JsonProperty("group")]
        public string Group { get; set; }

        /// <summary>
        /// One single-entry dictionary per option name, each holding the chosen values.
        /// </summary>
        [JsonProperty("options")]
        public Dictionary<string, string[]>[] Options { get; set; }
    }
}
