/*
 * Describes a manager attached to a deal by numeric id, type, name and avatar.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class ManagerDealDto
    {
        /// <summary>
        /// An int here, while ManagerDto reads the same key as a string.
        /// </summary>
        [JsonProperty("manager_id")]
        public int ManagerId { get; set; }

        [JsonProperty("manager_type")]
        public string ManagerType { get; set; }

        [JsonProperty("manager_name")]
        public string ManagerName { get; set; }

        [JsonProperty("manager_avatar")]
        public string ManagerAvatar { get; set; }
    }
}
