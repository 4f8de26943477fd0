using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.VideoLessons
{
    /// <summary>
    /// Video lessons category; its id is sent back as text to get the category's videos.
    /// </summary>
    public class VideoCategoryDTO
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
