/*
 * Supplies the delivery-terms list to the shared id/name/default selection screen, which handles
 * everything except loading the items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.SearchBuildings;

namespace DorraVex.Core.ViewModels.TermsOfDelivery
{
    public class TermsOfDeliveryViewModel : IdNameDefaultableSelectViewModel<TermsOfDeliveryEntity>
    {
        public TermsOfDeliveryViewModel(ISearchObjectsManager searchObjectsManager) : base(searchObjectsManager)
        {
        }

        /// <summary>
        /// Only the data source differs from the other selection screens: items come from the
        /// search-objects manager.
        /// </summary>
        protected override async Task<List<TermsOfDeliveryEntity>> LoadIdNameDefaultableItems()
        {
            return await _searchObjectsManager.GetTermsOfDelivery();
        }
    }
}
