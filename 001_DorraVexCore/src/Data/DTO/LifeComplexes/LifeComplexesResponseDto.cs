/*
 * Envelope whose explicit lowercase keys are error and result; the result lists LifeComplexDto
 * entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.LifeComplexes
{
    public class LifeComplexesResponseDto
    {
        [JsonProperty("error")]
        public ErrorDto Error { get; set; }

        [JsonProperty("result")]
        public LifeComplexesDtoResult Result { get; set; }
    }

    public class LifeComplexesDtoResult
    {
        /// <summary>
        /// The attribute fixes the wire name as objects, so renaming the Objects property in code
        /// leaves the JSON key unchanged.
        /// </summary>
        [JsonProperty("objects")]
        public IEnumerable<LifeComplexDto> Objects { get; set; }
    }
}
