using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Statuses
{
    /// <summary>
    /// A flat status; Color is "R,G,B", e.g. "255,0,0".
    /// </summary>
    public class StatusDTO
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }
    }
}
