/*
 * Wraps the sequence of BankDto entries under Banks.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public sealed class BankResponseDto
    {
        public IEnumerable<BankDto> Banks { get; set; }
    }
}
