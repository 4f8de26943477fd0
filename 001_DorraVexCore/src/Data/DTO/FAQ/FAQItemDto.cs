/*
 * Holds one question with its answer and an integer id, bound to the lowercase keys id, question
 * and answer.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.FAQ
{
    public class FAQItemDto
    {
        [JsonProperty("id")]
        public int Id { set; get; }

        [JsonProperty("question")]
        public string Question { set; get; }

        [JsonProperty("answer")]
        public string Answer { set; get; }
    }
}
