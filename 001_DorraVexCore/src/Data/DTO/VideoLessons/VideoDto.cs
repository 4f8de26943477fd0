using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.VideoLessons
{
    /// <summary>
    /// One video lesson: its title and the link that opens it.
    /// </summary>
    public class VideoDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("video_url")]
        public string VideoUrl { get; set; }
    }
}
