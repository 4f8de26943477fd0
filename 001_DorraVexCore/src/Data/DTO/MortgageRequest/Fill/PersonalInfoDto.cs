/*
 * Personal data form section: name parts, birthday, sex, nationality, phone, email and the details
 * of any surname change.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class PersonalInfoDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The property Surame carries the key surname.
        /// </summary>
        [JsonProperty("surname")]
        public string Surame { get; set; }

        [JsonProperty("patronymic")]
        public string Patronymic { get; set; }

        [JsonProperty("birthday")]
        public string Birthday { get; set; }

        [JsonProperty("sex")]
        public string Sex { get; set; }

        [JsonProperty("nationality")]
        public string Nationality{ get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// SurnameChange is nullable, so an absent value stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("surname_change")]
        public int? SurnameChange { get; set; }

        [JsonProperty("surname_new")]
        public string SurnameNew { get; set; }

        /// <summary>
        /// This is the only key in the class that is dropped when null on write: an unset
        /// SurnameDate is left out of the JSON, while a null SurnameNew is sent as null. On read, a
        /// null value leaves the property untouched.
        /// </summary>
        [JsonProperty("surname_date", NullValueHandling = NullValueHandling.Ignore)]
        public string SurnameDate{ get; set; }
    }
}
