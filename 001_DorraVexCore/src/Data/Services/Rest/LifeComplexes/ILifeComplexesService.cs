/*
 * Declares calls that list complexes by city or by developer, and fetch object documents either as
 * one string or as a list of document DTOs.
 */
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.LifeComplexes;
using DorraVex.Core.Data.DTO.SearchResult;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.LifeComplexes
{
    public interface ILifeComplexesService
    {
        /// <summary>
        /// isCommercial defaults to false, so a call with only cityId uses the non-commercial form.
        /// </summary>
        Task<LifeComplexesResponseDto> GetLifeComplexesAsync(int cityId, bool isCommercial = false);

        Task<LifeComplexesResponseDto> GetLifeComplexesByDeveloperIdAsync(int developerId);

        Task<BaseResponseDto<string>> GetObjectDocuments(int objectId);
        /// <summary>
        /// Unlike GetObjectDocuments, this form returns a list of DocumentsDto and needs the
        /// isCommercial flag.
        /// </summary>
        Task<BaseResponseDto<IEnumerable<DocumentsDto>>> GetObjectDocumentsNative(int objectId, bool isCommercial);
    }
}
