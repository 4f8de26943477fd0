/*
 * Workplace form section with a token, an optional id, the employment, organization details,
 * position, experience, income, address and contacts.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class WorkPlaceDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// Id is nullable, and by default a null id is sent as null rather than omitted.
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("employment")]
        public string Employment { get; set; }

        /// <summary>
        /// The attribute sets the wire key org_name, so the property name OrganisationNane can
        /// change without affecting the JSON.
        /// </summary>
        [JsonProperty("org_name")]
        public string OrganisationNane { get; set; }

        [JsonProperty("position")]
        public string Position { get; set; }

        /// <summary>
        /// Experience, Income, StaffCount and OrganisationAge are strings, unlike the ints in
        /// ExperienceDto, so numeric text is passed on without checks.
        /// </summary>
        [JsonProperty("experience")]
        public string Experience { get; set; }

        [JsonProperty("income")]
        public string Income { get; set; }

        [JsonProperty("org_inn")]
        public string OrganisationInn { get; set; }

        [JsonProperty("type_owner")]
        public string TypeOwner { get; set; }

        [JsonProperty("field_activity")]
        public string FieldActivity { get; set; }

        [JsonProperty("staff_count")]
        public string StaffCount { get; set; }

        [JsonProperty("org_age")]
        public string OrganisationAge { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("org_www")]
        public string OrganisationWebSite { get; set; }

        [JsonProperty("org_phone")]
        public string OrganisationPhone { get; set; }
    }
}
