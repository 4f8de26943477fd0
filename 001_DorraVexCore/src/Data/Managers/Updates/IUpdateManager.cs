/*
 * Exposes the list of updates as view models, an update check result and the current icon id as an
 * integer.
 */
using DorraVex.Core.Data.DTO.Updates;
using DorraVex.Core.ViewModels.About;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Updates
{
    public interface IUpdateManager
    {
        Task<List<AboutItemViewModel>> GetUpdatesList();


        Task<UpdateDto> CheckUpdates();

        Task<int> GetCurrentIconId();
    }
}
