/*
 * Wraps the list of client records returned under a clients key.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public sealed class ClientsResponseDto
    {
        public List<ClientDto> Clients { get; set; }
    }
}
