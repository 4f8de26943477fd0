/*
 * Fetches statuses from the REST status service and turns each one into a StatusItemViewModel,
 * passing null through when the response or its result is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Services.Rest.Statuses;
using DorraVex.Core.ViewModels.Statuses;

namespace DorraVex.Core.Data.Managers.Statuses
{
    public class StatusesManager : IStatusesManager
    {
        private IStatusesService _statusesService;
        public StatusesManager(IStatusesService statusesService)
        {
            _statusesService = statusesService;
        }
        public async Task<List<StatusItemViewModel>> GetStatusesListAsync()
        {
            var response = await _statusesService.GetStatusesListAsync();

            // A null response or Result yields null rather than an empty list, so callers must
            // check for null; every item is built with false as its first argument.
            return response?.Result?.Select(status => new StatusItemViewModel(false, status.Color, status.Title, status.Id)).ToList();
        }
    }
}
