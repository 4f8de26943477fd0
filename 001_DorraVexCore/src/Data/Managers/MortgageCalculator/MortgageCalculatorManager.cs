/*
 * Wraps the mortgage calculator REST service, awaiting each call and converting its DTO responses
 * to entities through the Map extension methods. The class holds only the injected service and
 * keeps no state between calls. Missing responses become empty values for the calculation and the
 * list methods, while the single-program lookup yields null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.MortgageCalculator;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.Managers.MortgageCalculator
{
    public sealed class MortgageCalculatorManager : IMortgageCalculatorManager
    {
        private readonly IMortgageCalculatorService mortgageCalculatorService;

        public MortgageCalculatorManager(IMortgageCalculatorService mortgageCalculatorService)
        {
            this.mortgageCalculatorService = mortgageCalculatorService;
        }

        /// <summary>
        /// The token is passed on to the service. A response that fails the IsNotNull check gives a
        /// new default MortgageCalculatorEntity instead of null.
        /// </summary>
        public async Task<MortgageCalculatorEntity> Calculate(MortgageCalculatorRequestDto mortgageCalculatorRequest, CancellationToken cancellationToken = default)
        {
            var response = await mortgageCalculatorService.Calculate(mortgageCalculatorRequest, cancellationToken);

            return response.IsNotNull()
              ? response.Map()
              : new MortgageCalculatorEntity();
        }

        public async Task<IReadOnlyList<BankEntity>> GetBankListAsync()
        {
            var response = await mortgageCalculatorService.GetBankListAsync();
            // A null response and a null Banks both give an empty list, so callers can enumerate
            // the result without a null check.
            return response?.Banks == null
              ? new List<BankEntity>()
              : response.Banks.Select(entity => entity.Map()).ToList();
        }

        public async Task<BankProgramEntity> GetBankProgramAsync(int bankId, int programId)
        {
            var response = await mortgageCalculatorService.GetBankProgramAsync(bankId, programId);
            // Unlike the list methods, a missing response or Program yields null, so callers must
            // check for it.
            return response?.Program == null
              ? null
              : response.Program.Map();
        }

        public async Task<IReadOnlyList<BaseBankProgramEntity>> GetBankProgramListAsync(int bankId)
        {
            var response = await mortgageCalculatorService.GetBankProgramListAsync(bankId);
            return response?.Programs == null
              ? new List<BaseBankProgramEntity>()
              : response.Programs.Select(entity => entity.Map()).ToList();
        }
    }
}
