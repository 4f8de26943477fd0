/*
 * Wraps a mortgage bank request entity for display, reading the bank name and status name from it
 * on each access.
 */
using DorraVex.Core.Data.Entity.MortgageRequest;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest
{
    public class MortgageBankRequestsItem
    {
        private MortgageBankRequestEntity _entity;

        public string Bank => _entity.BankName;
        public string Status => _entity.StatusName;

        public MortgageBankRequestsItem(MortgageBankRequestEntity entity)
        {
            _entity = entity;
        }
    }
}
