/*
 * Holds an agent's identity as strings: the name parts, INN and organization.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Interaction
{
    public class AgentDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The keys lastName and secondName are camelCase and the key INN is uppercase. The
        /// attributes keep these exact spellings on read and write.
        /// </summary>
        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("secondName")]
        public string SecondName { get; set; }

        [JsonProperty("INN")]
        public string INN { get; set; }

        [JsonProperty("organization")]
        public string Organization { get; set; }
    }
}
