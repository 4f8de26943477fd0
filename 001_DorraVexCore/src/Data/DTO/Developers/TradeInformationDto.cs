/*
 * Declares a sealed type that adds no members to InformationDto.
 */
namespace DorraVex.Core.Data.DTO.Developers
{
    public sealed class TradeInformationDto: InformationDto
    {
    }
}
