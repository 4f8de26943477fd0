/*
 * Wraps the card returned under the flat key.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class ComplexInfoResultDto
    {
        [JsonProperty("flat")]
        public ComplexInfoDto ComplexInfo { get; set; }
    }
}
