using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Это структуры для классов ниже
    /// Обращение по коду в структуре, который описывает страницу расположения мест в подземных паракингов в ресурсах
    /// str = json.objects[0].blocks[0].sections[0].layout;
    /// </summary>

    public class GarageResultDto
    {
        /// <summary>
        /// Keyed by block, then section, then parking number. Newtonsoft fills these interfaces
        /// with Dictionary instances.
        /// </summary>
        [JsonProperty("buildings")]
        public IDictionary<string /*Номер блока*/,
        IDictionary<string /*Номер секции*/,
                    IDictionary<string /*Номер паркинга*/,
                            GarageItemDto>>> Garage { get; set; }
    }
}
