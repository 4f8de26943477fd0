/*
 * Reads webcams under "webcam" as a string-keyed map whose entries each have an id, a title and a
 * URL, all as strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class WebcamsDto
    {
        [JsonProperty("webcam")]
        public IDictionary<string, WebcamDto> Webcams { get; set; }
    }

    public class WebcamDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
