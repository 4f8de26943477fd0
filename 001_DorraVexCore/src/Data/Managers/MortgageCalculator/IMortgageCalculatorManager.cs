/*
 * Mortgage calculator contract: list banks, list a bank's programs, get one program by bank and
 * program id, then Calculate from a request DTO. Calculate's token defaults to
 * CancellationToken.None, so callers can omit it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.DTO.MortgageCalculator;
using System.Threading;

namespace DorraVex.Core.Data.Managers.MortgageCalculator
{
    public interface IMortgageCalculatorManager
    {
        Task<IReadOnlyList<BankEntity>> GetBankListAsync();
        Task<IReadOnlyList<BaseBankProgramEntity>> GetBankProgramListAsync(int bankId);
        Task<BankProgramEntity> GetBankProgramAsync(int bankId, int programId);
        Task<MortgageCalculatorEntity> Calculate(MortgageCalculatorRequestDto mortgageCalculatorRequest,
            CancellationToken cancellationToken = default);
    }
}
