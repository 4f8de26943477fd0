/*
 * Request body asking for the commission of one id; a null Date is left out of the written JSON
 * instead of being sent as null.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class ComplexCommissionRequestDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("date", NullValueHandling = NullValueHandling.Ignore)]
        public string Date { get; set; }
    }
}
