using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Authorization
{
    /// <summary>
    /// Title and picture of the "become a partner" page.
    /// </summary>
    public class PartnerTextDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }
    }
}
