using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса  информацией о кредитном менеджере
    /// </summary>
    public class CreditManagerDto
    {
        /// <summary>
        /// The id is kept as a string from "mik_id".
        /// </summary>
        [JsonProperty("mik_id")]
        public string ManagerId { get; set; }

        [JsonProperty("fio")]
        public string FullName { get; set; }
    }
}
