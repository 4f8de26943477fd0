/*
 * Declares one asynchronous call that returns the city list DTO.
 */
using DorraVex.Core.Data.DTO.Cities;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.Cities
{
    public interface ICitiesService
    {
        Task<CitiesResponseDto> GetCitiesAsync();
    }
}
