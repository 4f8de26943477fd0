/*
 * Declares one asynchronous call that returns the status list as view models.
 */
using DorraVex.Core.ViewModels.Statuses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Statuses
{
    public interface IStatusesManager
    {
        Task<List<StatusItemViewModel>> GetStatusesListAsync();
    }
}
