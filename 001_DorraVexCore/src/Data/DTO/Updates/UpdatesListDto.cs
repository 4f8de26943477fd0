using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Updates
{
    /// <summary>
    /// The change history, one entry a version.
    /// </summary>
    public class UpdatesListDto
    {
        [JsonProperty("versions")]
        public List<UpdateDto> Version { get; set; }
    }
}
