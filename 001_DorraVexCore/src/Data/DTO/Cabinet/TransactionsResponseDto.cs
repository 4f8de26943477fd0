using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа со списком транзакций
    /// </summary>
    public sealed class TransactionsResponseDto
    {
        public List<TransactionDto> Transactions { get; set; }
    }
}
