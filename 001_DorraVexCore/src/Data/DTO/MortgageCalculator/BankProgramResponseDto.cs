/*
 * Programs is typed as BaseBankProgramDto, so list entries keep only their id, name, rate and pay.
 * The single Program carries the full BankProgramDto.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public sealed class BankProgramsResponseDto
    {
        public IEnumerable<BaseBankProgramDto> Programs { get; set; }
    }

    public sealed class BankProgramResponseDto
    {
        public BankProgramDto Program { get; set; }
    }
}
