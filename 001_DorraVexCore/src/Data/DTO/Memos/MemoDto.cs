/*
 * Describes one memo file. Every scalar value is a string, including size, date and ids, so no
 * numeric or date parsing happens on read.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Memos
{
    public class MemoDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("fileId")]
        public string FileId { get; set; }

        [JsonProperty("fileExt")]
        public string FileExt { get; set; }

        [JsonProperty("fileSize")]
        public string FileSize { get; set; }

        [JsonProperty("fileDate")]
        public string FileDate { get; set; }

        [JsonProperty("sectionId")]
        public string SectionId { get; set; }

        /// <summary>
        /// BankIds holds string ids. An empty JSON array gives an empty array, and a missing key
        /// leaves the property null.
        /// </summary>
        [JsonProperty("bankIds")]
        public string[] BankIds { get; set; }

        /// <summary>
        /// The property and wire names differ here: FileUrl binds to url, and BearerToken binds to
        /// bearer_token.
        /// </summary>
        [JsonProperty("url")]
        public string FileUrl { get; set; }

        [JsonProperty("bearer_token")]
        public string BearerToken { get; set; }
    }
}
