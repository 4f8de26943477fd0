/*
 * Converts contact DTOs into entities: a contact's title plus its persons, each mapped through the
 * PersonDto overload. Only MobilePhone has its spaces removed; Phone is copied as is. dto.Persons
 * must be non-null, because Select throws on null.
 */
using System.Linq;

using DorraVex.Core.Data.DTO.Contacts;
using DorraVex.Core.Data.Entity.Contacts;

namespace DorraVex.Core.Data.Mappers
{
    public static class ContactsMapper
    {
        public static PersonEntity Map(this PersonDto dto) =>
            new PersonEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Image = dto.Image,
                MobilePhone = dto.MobilePhone?.Replace(" ", string.Empty),
                Phone = dto.Phone,
                Emil = dto.Emil,
            };

        public static ContactEntity Map(this ContactDto dto) =>
            new ContactEntity
            {
                Title = dto.Title,
                Persons = dto.Persons.Select(x => Map(x)).ToList()
            };
    }
}
