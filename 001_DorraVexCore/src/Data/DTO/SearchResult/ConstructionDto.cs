/*
 * Describes construction progress per building. ConstructionReponseDto holds a list of
 * ConstructionDto, each with a building id, a title and photo albums made of a date, a title and
 * image links.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public sealed class ConstructionDto
    {
        [JsonProperty("building_id")]
        public int BuildingId { get; set; }

        [JsonProperty("building_title")]
        public string BuildingTitle { get; set; }

        /// <summary>
        /// Albums and Constructions bind by name; a missing key leaves the list null rather than
        /// empty.
        /// </summary>
        public List<AlbumDto> Albums { get; set; }

        public sealed class AlbumDto
        {
            public string Date { get; set; }

            public string Title { get; set; }

            public List<string> Images { get; set; }
        }
    }

    public sealed class ConstructionReponseDto
    {
        public List<ConstructionDto> Constructions { get; set; }
    }
}
