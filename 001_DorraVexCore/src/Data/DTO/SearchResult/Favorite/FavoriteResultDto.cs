/*
 * Reads a single "favorite" flag from a reply; when the key is absent the flag is false.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Favorite
{
    public class FavoriteResultDto
    {
        [JsonProperty("favorite")]
        public bool Favorite { get; set; }
    }
}
