/*
 * Holds the signed-in agent's profile as read from the API: names, contacts, agency branding and
 * account flags.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Users
{
    /// <summary>
    /// The signed-in agent's profile; agency fields apply when UserType is 1.
    /// </summary>
    public class UserInfoDto
    {
        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("agency_name")]
        public string AgencyName { get; set; }

        /// <summary>
        /// A link to the logo rather than image data; the property name differs from its key.
        /// </summary>
        [JsonProperty("agency_logo")]
        public string AgencyLogoUrl { get; set; }

        /// <summary>
        /// A missing key leaves these flags false, because a non-nullable bool cannot hold "not
        /// sent".
        /// </summary>
        [JsonProperty("is_tester")]
        public bool IsTester { get; set; }

        [JsonProperty("has_tariff_card")]
        public bool HasTariffCard { get; set; }

        [JsonProperty("user_type")]
        public int UserType { get; set; }
    }
}
