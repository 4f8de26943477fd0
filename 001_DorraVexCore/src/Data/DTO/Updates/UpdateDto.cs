using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Updates
{
    /// <summary>
    /// One app version and what changed in it; the newest one is what the update check returns.
    /// </summary>
    public class UpdateDto
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("changes")]
        public string Changes { get; set; }
    }
}
