/*
 * Holds a technical description as a "file" string and an array of name-value pairs.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class TechDescDto
    {
        [JsonProperty("file")]
        public string File { get; set; }

        [JsonProperty("array")]
        public NameValuePair[] Array { get; set; }
    }
}
