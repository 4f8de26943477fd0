/*
 * Base record of an integer id, a name and a description; BookingDto inherits it without changes.
 */
namespace DorraVex.Core.Data.DTO.Developers
{
    public class InformationDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
