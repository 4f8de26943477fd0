/*
 * Flattens a client into a read-only list row from either a stored entity or a lightweight DTO.
 * Only the entity path fills Transaction and Client, and only the DTO path fills Email and Avatar.
 */
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Entity.Cabinet;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public sealed class ClientItemViewModel
    {
        public ClientItemViewModel(ClientEntity entity)
        {
            Id = entity.Id;
            Name = entity.Name;
            Phone = entity.Phone;
            Transaction = entity.Transaction;
            Client = entity;
        }

        public ClientItemViewModel(ClientSimpleDto dto)
        {
            // A ClientId that is not an integer leaves id at 0.
            int.TryParse(dto.ClientId, out int id);
            Id = id;
            Name = dto.Name;
            Phone = dto.Phone;
            Email = dto.Email;
            Avatar = dto.Avatar;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public string Phone { get; private set; }

        public bool? Transaction { get; private set; }

        public ClientEntity Client { get; }
        public string Email { get; private set; }
        public string Avatar { get; private set; }
    }
}
