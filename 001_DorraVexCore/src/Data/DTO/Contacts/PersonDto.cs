/*
 * Describes a contact person: id, name, image, phones, emails and a sort value. Only the mobile
 * phone and the additional email use explicit keys.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Contacts
{
    /// <inheritdoc />
    /// <summary>
    /// Dto class of the contact info response
    /// </summary>
    public sealed class PersonDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }

        [JsonProperty("mobile_phone")]
        public string MobilePhone { get; set; }
        
        public string Phone { get; set; }
        public string Emil { get; set; }

        [JsonProperty("additional_email")]
        public string AdditionalEmail { get; set; }
        
        /// <summary>
        /// Non-nullable int, so a missing sort reads as 0.
        /// </summary>
        public int Sort { get; set; }
    }
}
