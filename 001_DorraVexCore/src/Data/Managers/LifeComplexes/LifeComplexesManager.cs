/*
 * Wraps the life-complexes service, mapping its object lists into entities and passing document
 * payloads through. Each method makes one service call. When the payload is null or empty, it
 * substitutes an empty list or string.Empty, so callers get a non-null value from these branches.
 */
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.LifeComplexes;
using DorraVex.Core.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.LifeComplexes
{
    public class LifeComplexesManager : ILifeComplexesManager
    {
        private readonly ILifeComplexesService lifeComplexesService;

        public LifeComplexesManager(ILifeComplexesService lifeComplexesService)
        {
            this.lifeComplexesService = lifeComplexesService;
        }

        public async Task<IReadOnlyList<LifeComplexEntity>> GetLifeComplexesAsync(int cityId, bool isCommercial = false)
        {
            var result = await lifeComplexesService.GetLifeComplexesAsync(cityId, isCommercial);

            // Only a null Objects list takes this branch; an empty one also ends up as an empty
            // list through the mapping below.
            if (result.Result.Objects == null)
            {
                return new List<LifeComplexEntity>();
            }

            // ToList runs the mapper once per object here rather than on each enumeration by the
            // caller.
            var entities = result.Result.Objects.Select(entity => LifeComplexesMapper.Map(entity)).ToList();
            return entities;
        }

        public async Task<IReadOnlyList<LifeComplexEntity>> GetLifeComplexesByDeveloperIdAsync(int developerId)
        {
            var result = await lifeComplexesService.GetLifeComplexesByDeveloperIdAsync(developerId);

            // The fallback is the same as in the city query; the two methods differ only in the
            // service call.
            if (result.Result.Objects == null)
            {
                return new List<LifeComplexEntity>();
            }

            var entities = result.Result.Objects.Select(entity => LifeComplexesMapper.Map(entity)).ToList();
            return entities;
        }

        public async Task<string> GetObjectDocuments(int objectId)
        {
            var result = await lifeComplexesService.GetObjectDocuments(objectId);

            // Empty content as well as null collapses to string.Empty.
            if (result.Result.IsNotNullNorEmpty())
            {
                return result.Result;
            }

            return string.Empty;
        }

        /// <summary>
        /// isCommercial is forwarded to the service, and a null or empty document list becomes a
        /// new empty list.
        /// </summary>
        public async Task<IEnumerable<DocumentsDto>> GetObjectDocumentsNative(int objectId, bool isCommercial = false)
        {
            var result = await lifeComplexesService.GetObjectDocumentsNative(objectId, isCommercial);

            if (result.Result.IsNotNullNorEmpty())
            {
                return result.Result;
            }

            return new List<DocumentsDto>();
        }
    }
}
