/*
 * Fetches the building list for an object id from IBuildingsService and converts the response's
 * Result through BuildingMapper into BuildingEntity items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Building;

namespace DorraVex.Core.Data.Managers.Building
{
    public class BuildingManager : IBuildingManager
    {
        private readonly IBuildingsService _buildingsService;

        public BuildingManager(IBuildingsService buildingsService)
        {
            _buildingsService = buildingsService;
        }

        public async Task<List<BuildingEntity>> GetBuildingList(int objectId)
        {
            var response = await _buildingsService.GetBuildingList(objectId);

            // A null response yields an empty list rather than null; exceptions from the service
            // reach the caller unchanged.
            return response == null
                ? new List<BuildingEntity>()
                : BuildingMapper.Map(response.Result);
        }
    }
}
