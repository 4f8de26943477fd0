/*
 * Fetches the areas of a city from the regions service and maps each one to a RegionEntity,
 * returning an empty list when the payload holds none.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Regions;
using System.Linq;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Regions
{
    public class RegionsManager : IRegionsManager
    {
        private readonly IRegionsService regionsService;

        public RegionsManager(IRegionsService regionsService)
        {
            this.regionsService = regionsService;
        }

        public async Task<System.Collections.Generic.IReadOnlyList<RegionEntity>> GetRegionsAsync(int cityId)
        {
            var result = await regionsService.GetRegionsAsync(cityId);

            // Only a null Areas list takes this branch; an empty one maps to an empty list anyway.
            if (result.Result.Areas == null)
            {
                return new System.Collections.Generic.List<RegionEntity>();
            }

            // Mapping happens eagerly through ToList, so the returned list is fixed.
            var entities = result.Result.Areas.Select(entity => RegionMapper.Map(entity)).ToList();
            return entities;
        }
    }
}
