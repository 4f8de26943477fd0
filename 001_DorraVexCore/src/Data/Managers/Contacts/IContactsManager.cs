/*
 * Contract for loading the contact list and one person's details by numeric id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Contacts;

namespace DorraVex.Core.Data.Managers.Contacts
{
    public interface IContactsManager
    {
        Task<IReadOnlyList<ContactEntity>> GetContactsAsync();
        Task<PersonEntity> GetContactAsync(int personId);
    }
}
