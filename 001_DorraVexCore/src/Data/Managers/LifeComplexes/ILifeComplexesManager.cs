/*
 * Asynchronous contract for residential complexes, by city or by developer id, and their
 * documents. isCommercial defaults to false. GetObjectDocuments returns one string, while the
 * Native variant returns document DTOs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Managers.LifeComplexes
{
    public interface ILifeComplexesManager
    {
        Task<IReadOnlyList<LifeComplexEntity>> GetLifeComplexesAsync(int cityId, bool isCommercial = false);
        Task<IReadOnlyList<LifeComplexEntity>> GetLifeComplexesByDeveloperIdAsync(int developerId);
        Task<string> GetObjectDocuments(int objectId);
        Task<IEnumerable<DTO.SearchResult.DocumentsDto>> GetObjectDocumentsNative(int objectId, bool isCommercial = false);
    }
}
