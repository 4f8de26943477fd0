/*
 * Contract with one asynchronous operation that returns a read-only list of cities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Managers.Cities
{
    public interface ICitiesManager
    {
        Task<IReadOnlyList<CityEntity>> GetCitiesAsync();
    }
}
