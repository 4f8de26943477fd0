/*
 * Education form section with a token, an education type and an organization name. All three are
 * strings under snake_case keys.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class EducationDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("education_type")]
        public string EducationType { get; set; }

        [JsonProperty("org_name")]
        public string OrgName { get; set; }
    }
}
