/*
 * Supplies the keys-date options to the shared defaultable id-name selection screen, loading them
 * from the search objects manager.
 */
using DorraVex.Core.Data.Managers.SearchObjects;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.SearchBuildings;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    public class KeysDateSelectViewModel :  IdNameDefaultableSelectViewModel<KeysDateEntity>
    {
        public KeysDateSelectViewModel(ISearchObjectsManager searchObjectsManager)
            : base(searchObjectsManager)
        {
        }

        /// <summary>
        /// Called by the base class to fetch the items, and returns the manager's list directly.
        /// </summary>
        protected override async Task<List<KeysDateEntity>> LoadIdNameDefaultableItems()
        {
            return await _searchObjectsManager.GetKeysDate();
        }
    }
}
