/*
 * Document reference of a string id and a preview; MortgageDocumentDto extends it with a token and
 * a type.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class BaseMortgageDocumentDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("preview")]
        public string Preview { get; set; }
    }
}
