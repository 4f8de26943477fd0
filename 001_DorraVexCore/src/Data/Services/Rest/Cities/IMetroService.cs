/*
 * Declares one call that returns metro data for a given city id.
 */
using DorraVex.Core.Data.DTO.Cities;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.Cities
{
    public interface IMetroService
    {
        Task<MetroResponseDto> GetMetroAsync(int cityId);
    }
}
