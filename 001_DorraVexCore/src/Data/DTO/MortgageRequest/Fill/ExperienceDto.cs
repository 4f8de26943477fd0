/*
 * Work experience form section: total experience, workplace count, verified income and two income
 * texts.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class ExperienceDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// AllExp, CountWorkPlace and VerifiedIncome are ints, so non-numeric text under their keys
        /// makes Newtonsoft deserialization throw. extra_income and serially_income accept any
        /// string.
        /// </summary>
        [JsonProperty("all_exp")]
        public int AllExp{ get; set; }

        [JsonProperty("count_work_place")]
        public int CountWorkPlace { get; set; }

        [JsonProperty("verified_income")]
        public int VerifiedIncome { get; set; }

        [JsonProperty("extra_income")]
        public string ExtraIncome { get; set; }

        [JsonProperty("serially_income")]
        public string SeriallyIncome { get; set; }
    }
}
