/*
 * Contract for fill DTOs: each implementer exposes a readable and writable Token string.
 */
namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public interface IFillDto
    {

        string Token { get; set; }
    }
}
