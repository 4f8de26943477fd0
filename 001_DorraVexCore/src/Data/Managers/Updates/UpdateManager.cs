/*
 * Wraps the update service and unwraps its responses into a found-update DTO, a list of
 * AboutItemViewModel entries and an icon id. Each method returns its result only when the response
 * has no error, and otherwise falls back to null, or to zero for the icon.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.Updates;
using DorraVex.Core.Data.Services.Rest.Updates;
using DorraVex.Core.ViewModels.About;

namespace DorraVex.Core.Data.Managers.Updates
{
    public class UpdateManager : IUpdateManager
    {
        private readonly IUpdateService _updateService;

        public UpdateManager(IUpdateService updateService)
        {
            _updateService = updateService;
        }

        public async Task<UpdateDto> CheckUpdates()
        {
            var responce = await _updateService.CheckUpdate();
            // A response with an error or with no Result gives null; exceptions from the service
            // are not caught here.
            if (responce.Error == null
                && responce.Result != null)
                return responce.Result;

            return null;
        }

        public async Task<List<AboutItemViewModel>> GetUpdatesList()
        {
            var response = await _updateService.GetUpdatesList();
            if (response.Error == null
                && response.Result != null)
                return (from item in response.Result.Version
                        select new AboutItemViewModel(item.Version, item.Changes)).ToList();

            return null;
        }

        public async Task<int> GetCurrentIconId()
        {
            // Exceptions from the service are swallowed, so 0 is returned both on an error
            // response and on an exception.
            try
            {
                var response = await _updateService.GetCurrentIcon();
                if (response.Error == null) return response.Result;
            }
            catch
            {
                return 0;
            }

            return 0;
        }
    }
}
