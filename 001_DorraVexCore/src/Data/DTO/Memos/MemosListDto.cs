/*
 * Carries banks, sections and memos together as three arrays in one payload. Each array stays null
 * if its key is absent.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Memos
{
    public class MemosListDto
    {
        [JsonProperty("banks")]
        public MemosBankDto[] Banks { get; set; }

        [JsonProperty("sections")]
        public MemosSectionDto[] Sections { get; set; }

        [JsonProperty("memos")]
        public MemoDto[] Memos { get; set; }
    }
}
