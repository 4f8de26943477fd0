using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Contacts;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Contacts;

namespace DorraVex.Core.Data.Managers.Contacts
{
    /// <summary>
    /// Contacts manager.
    /// </summary>
    public sealed class ContactsManager : IContactsManager
    {
        /// <summary>
        /// Set once from the constructor; every lookup goes through this service.
        /// </summary>
        private readonly IContactsService _contactsService;
        /// <summary>
        /// Initializes a new instance of the <see cref="T:DorraVex.Core.Data.Managers.Contacts.ContactsManager"/> class.
        /// </summary>
        /// <param name="contactsService">Contact service.</param>
        public ContactsManager(IContactsService contactsService)
        {
            _contactsService = contactsService;
        }

        /// <summary>
        /// Gets the contact async.
        /// </summary>
        /// <returns>The contact async.</returns>
        /// <param name="personId">Person identifier.</param>
        public async Task<PersonEntity> GetContactAsync(int personId)
        {
            // A null response or a missing person both give null, so callers must null-check the
            // result.
            var response = await _contactsService.GetContactAsync(personId); 

            return response?.Person == null ? null : ContactsMapper.Map(response.Person);
        }

        /// <summary>
        /// Gets the contacts async.
        /// </summary>
        /// <returns>The contacts async.</returns>
        public async Task<IReadOnlyList<ContactEntity>> GetContactsAsync()
        {
            var response = await _contactsService.GetContactsAsync();

            // A null response or a missing list both give an empty list, never null.
            return response?.Contacts == null
                ? new List<ContactEntity>()
                : response.Contacts.Select(entity => ContactsMapper.Map(entity)).ToList();
        }
    }
}
