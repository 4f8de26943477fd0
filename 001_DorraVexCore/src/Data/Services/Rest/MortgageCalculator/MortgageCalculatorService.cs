/*
 * Exposes the mortgage calculation and bank lookups. Each method hands a payload and an action
 * name to the inherited GetData, then unwraps BaseResponseDto, so a null response, Data or Result
 * all yield null.
 */
using System.Threading;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.MortgageCalculator;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.MortgageCalculator
{
    public class MortgageCalculatorService : BaseRestService, IMortgageCalculatorService
    {
        public MortgageCalculatorService() : base(30000)
        {
        }

        public async Task<MortgageCalculatorResponseDto> Calculate(MortgageCalculatorRequestDto mortgageCalculatorRequest, CancellationToken cancellationToken = default)
        {
            // Only this call forwards a cancellation token; the bank lookups call GetData without
            // one.
            var response = await GetData<BaseResponseDto<MortgageCalculatorResponseDto>>(mortgageCalculatorRequest, "newMortgageCalculator", cancellationToken);
            return response?.Data?.Result;
        }

        public async Task<BankResponseDto> GetBankListAsync()
        {
            // Passes a null payload because the bank list takes no filter.
            var response = await GetData<BaseResponseDto<BankResponseDto>>(null, "getBankList");
            return response?.Data?.Result;
        }

        public async Task<BankProgramsResponseDto> GetBankProgramListAsync(int bankId)
        {
            // The field is named id here, while GetBankProgramAsync sends the same bank as bankId.
            var data = new
            {
                id = bankId
            };
            var response = await GetData<BaseResponseDto<BankProgramsResponseDto>>(data, "getBankProgramList");
            return response?.Data?.Result;
        }

        public async Task<BankProgramResponseDto> GetBankProgramAsync(int bankId, int programId)
        {
            var data = new
            {
                bankId = bankId,
                programId = programId
            };
            var response = await GetData<BaseResponseDto<BankProgramResponseDto>>(data, "getBankProgram");
            return response?.Data?.Result;
        }
    }
}
