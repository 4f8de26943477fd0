/*
 * Holds a manager's id, type, name and avatar, as ManagerDealDto does, plus email and phone. Every
 * value, including the id, is text.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class ManagerDto
    {
        [JsonProperty("manager_id")]
        public string ManagerId { get; set; }

        [JsonProperty("manager_type")]
        public string ManagerType { get; set; }

        [JsonProperty("manager_name")]
        public string ManagerName { get; set; }

        [JsonProperty("manager_avatar")]
        public string ManagerAvatar { get; set; }

        [JsonProperty("manager_email")]
        public string ManagerEmail { get; set; }

        [JsonProperty("manager_phone")]
        public string ManagerPhone { get; set; }
    }
}
