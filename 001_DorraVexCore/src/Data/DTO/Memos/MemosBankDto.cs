/*
 * Holds a memo bank entry with a string id, a name and an icon, bound to lowercase keys.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Memos
{
    public class MemosBankDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }
    }
}
