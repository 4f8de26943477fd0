/*
 * Asynchronously fetches the read-only list of metro entities for a given city id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Managers.Regions
{
    public interface IMetroManager
    {
        Task<IReadOnlyList<MetroEntity>> GetMetroAsync(int cityId);
    }
}
