/*
 * Booking payload that adds no members to InformationDto, so it carries only its Id, Name and
 * Description.
 */
namespace DorraVex.Core.Data.DTO.Developers
{
    public sealed class BookingDto : InformationDto
    {

    }
}
