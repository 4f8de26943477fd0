/*
 * Holds a memo section with a string id, a title and a priority.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Memos
{
    public class MemosSectionDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Priority is text, so an ordinal sort puts "10" before "9". Parse it to a number before
        /// ordering sections by it.
        /// </summary>
        [JsonProperty("priority")]
        public string Priority { get; set; }
    }
}
