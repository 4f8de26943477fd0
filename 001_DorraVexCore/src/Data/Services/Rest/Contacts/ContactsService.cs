/*
 * Reads one contact or the full contact list through the base class's GetData helper, then unwraps
 * Result from its BaseResponseDto envelope.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Contacts;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Contacts
{
    public sealed class ContactsService : BaseRestService, IContactsService
    {
        public async Task<ContactResponseDto> GetContactAsync(int personId)
        {
            var requestDto = new { PersonId = personId };
            var response = await GetData<BaseResponseDto<ContactResponseDto>>(requestDto, "getContact");
            // The null-conditional chain turns a missing response, Data or Result into a null
            // return rather than an exception.
            return response?.Data?.Result;
        }

        public async Task<ContactsResponseDto> GetContactsAsync()
        {
            var response = await GetData<BaseResponseDto<ContactsResponseDto>>(null, "getContacts");
            return response?.Data?.Result;
        }

        public ContactsService() : base(30000)
        {
        }
    }
}
