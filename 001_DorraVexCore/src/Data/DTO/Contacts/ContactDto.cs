using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Contacts
{
    /// <inheritdoc />
    /// <summary>
    /// Dto class of the contact info
    /// </summary>
    public sealed class ContactDto
    {
        public string Title { get; set; }
        /// <summary>
        /// Persons is null, not empty, when the JSON omits it.
        /// </summary>
        public List<PersonDto> Persons { get; set; }
    }
}
