/*
 * Declares calls that return all contacts, or one contact by person id.
 */
using DorraVex.Core.Data.DTO.Contacts;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.Contacts
{
    public interface IContactsService
    {
        Task<ContactsResponseDto> GetContactsAsync();
        Task<ContactResponseDto> GetContactAsync(int personId);
    }
}
