/*
 * Fetches the metro stations for a city from the metro service and maps each one to a MetroEntity.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Cities;
using System.Linq;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Regions
{
    public class MetroManager : IMetroManager
    {
        private readonly IMetroService metroService;

        public MetroManager(IMetroService metroService)
        {
            this.metroService = metroService;
        }

        public async Task<System.Collections.Generic.IReadOnlyList<MetroEntity>> GetMetroAsync(int cityId)
        {
            var result = await metroService.GetMetroAsync(cityId);

            // A null station list becomes an empty list, so callers can enumerate without a null
            // check.
            if (result.Result.Metros == null)
            {
                return new System.Collections.Generic.List<MetroEntity>();
            }

            // ToList makes the mapping run once, here, and fixes the returned list.
            var entities = result.Result.Metros.Select(entity => MetroMapper.Map(entity)).ToList();
            return entities;
        }
    }
}
