/*
 * Builds a presentation request listing flat ids and section ids, the recipient's email and name,
 * and the presentation type and title.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Presentation
{
    public class ComplexPresentationRequestDto
    {
        [JsonProperty("flat_ids")]
        public int[] FlatIds { get; set; }

        /// <summary>
        /// Because the type is IEnumerable&lt;int&gt;, any sequence can be assigned, and it is
        /// enumerated when the object is serialized.
        /// </summary>
        [JsonProperty("sections")]
        public IEnumerable<int> Sections { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("presentation_type")]
        public string PresentationType { get; set; }

        [JsonProperty("presentation_title")]
        public string PresentationTitle { get; set; }
    }
}
