/*
 * Wraps the sequence of MortgageRequestDto entries under Mortgage.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.MortgageRequest
{
    public class MortgageRequestResponseDto
    {
        public IEnumerable<MortgageRequestDto> Mortgage { get; set; }
    }
}
