/*
 * Holds a flat id and a name, surname and phone, which are fixed at construction. It also holds an
 * optional patronymic, birthday and sex, which are set afterwards.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class CreditManagerListRequestDto
    {
        [JsonProperty("flat_id")]
        public int FlatId { get; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("surname")]
        public string Surname { get; }

        [JsonProperty("phone")]
        public string Phone { get; }

        [JsonProperty("patronymic")]
        public string Patronymic { get; set; }

        [JsonProperty("birthday")]
        public string Birthday { get; set; }

        [JsonProperty("sex")]
        public string Sex { get; set; }

        /// <summary>
        /// Sets the four get-only values, which cannot change after this. The other three stay null
        /// until assigned.
        /// </summary>
        public CreditManagerListRequestDto(int flatId, string name, string surname, string phone)
        {
            FlatId = flatId;
            Name = name;
            Surname = surname;
            Phone = phone;
        }
    }
}
