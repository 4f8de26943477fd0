namespace DorraVex.Core.Data.DTO.Contacts
{
    /// <inheritdoc />
    /// <summary>
    /// Dto class of the contact info response
    /// </summary>
    public sealed class ContactResponseDto
    {
        /// <summary>
        /// Holds a single person, bound by the name "person".
        /// </summary>
        public PersonDto Person { get; set; }
    }
}
