using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа на добавление/удаление объектов в списке сравнений
    /// </summary>
    public sealed class CompareResponseDto
    {
        /// <summary>
        /// Nullable, so an absent "send" stays distinct from false.
        /// </summary>
        [JsonProperty("send")]
        public bool? Send { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }

        [JsonProperty("img")]
        public string ImageUrl { get; set; }
    }
}
