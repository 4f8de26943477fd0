/*
 * Describes a client record. Only the date added and the three name parts use explicit snake_case
 * keys; the other properties bind by name.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса Client
    /// </summary>
    public sealed class ClientDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        [JsonProperty("date_add")]
        public string DateAdd { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Nullable flag, so a missing transaction value stays null rather than false.
        /// </summary>
        public bool? Transaction { get; set; }

        public string Birthday { get; set; }

        public string Sex { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("second_name")]
        public string SecondName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }
    }
}
