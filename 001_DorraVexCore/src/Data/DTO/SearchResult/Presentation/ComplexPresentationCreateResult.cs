/*
 * Reads the reply to creating a presentation: "presentation" holds a string "send" status and two
 * arrays of short and long URL pairs, one array for files and one for web views.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Presentation
{
    public class ComplexPresentationCreateResult
    {
        [JsonProperty("send")]
        public string Send { get; set; }

        [JsonProperty("file")]
        public PresentationUrlResultDto[] FileUrls { get; set; }

        [JsonProperty("web")]
        public PresentationUrlResultDto[] WebUrls { get; set; }
    }

    public class ComplexPresentationCreateResultDto
    {
        [JsonProperty("presentation")]
        public ComplexPresentationCreateResult Presentation { get; set; }
    }
}
