using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Contacts
{
    /// <inheritdoc />
    /// <summary>
    /// Dto class of the contacts response
    /// </summary>
    public sealed class ContactsResponseDto
    {
        /// <summary>
        /// A list of titled groups, each holding its own persons.
        /// </summary>
        public List<ContactDto> Contacts { get; set; }
    }
}
