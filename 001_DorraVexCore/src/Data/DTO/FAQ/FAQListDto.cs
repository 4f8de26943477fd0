/*
 * Holds a sequence of FAQItemDto read from the JSON key faqs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.FAQ
{
    public class FAQListDto
    {
        [JsonProperty("faqs")]
        public IEnumerable<FAQItemDto> FAQs { get; set; }
    }
}
