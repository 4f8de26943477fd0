/*
 * Declares the mortgage calculator: the bank list, a bank's programs, one program by bank and
 * program id, and the calculation itself.
 */
using DorraVex.Core.Data.DTO.MortgageCalculator;
using System.Threading;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.MortgageCalculator
{
    public interface IMortgageCalculatorService
    {
        Task<BankResponseDto> GetBankListAsync();
        Task<BankProgramsResponseDto> GetBankProgramListAsync(int bankId);
        Task<BankProgramResponseDto> GetBankProgramAsync(int bankId, int programId);
        /// <summary>
        /// The cancellation token defaults to none, so a calculation started without one cannot be
        /// cancelled by the caller.
        /// </summary>
        Task<MortgageCalculatorResponseDto> Calculate(MortgageCalculatorRequestDto mortgageCalculatorRequest, CancellationToken cancellationToken = default);
    }
}
