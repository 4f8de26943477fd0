/*
 * Wraps one FAQItemDto under the JSON key faq.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.FAQ
{
    public class FAQDto
    {
        [JsonProperty("faq")]
        public FAQItemDto FAQ { get; set; }
    }
}
