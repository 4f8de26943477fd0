/*
 * Keeps the "sections" reply as a raw JObject so callers can walk it themselves.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace DorraVex.Core.Data.DTO.SearchResult.Presentation
{
    public class ComplexPresentationResultDto
    {
        [JsonProperty("sections")]
        public JObject Section { get; set; }
    }
}
