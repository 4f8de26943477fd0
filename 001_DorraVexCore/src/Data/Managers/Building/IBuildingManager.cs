/*
 * Contract with one asynchronous operation that lists the buildings for a given object id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Managers.Building
{
    public interface IBuildingManager
    {
        Task<List<BuildingEntity>> GetBuildingList(int objectId);
    }
}
