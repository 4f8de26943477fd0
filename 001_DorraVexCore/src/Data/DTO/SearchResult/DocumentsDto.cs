/*
 * Describes one document entry with its id, title, type, link and parent id.
 */
using Newtonsoft.Json;
using System;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class DocumentsDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// ParentId is a non-nullable int: an absent key leaves 0, and a JSON null fails
        /// deserialization.
        /// </summary>
        [JsonProperty("parent_id")]
        public int ParentId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }
    }
}
