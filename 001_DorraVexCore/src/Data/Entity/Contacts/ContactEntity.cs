using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity.Contacts
{
    /// <summary>
    /// Titled group of contact persons.
    /// </summary>
    public class ContactEntity
    {
        public string Title { get; set; }
        public List<PersonEntity> Persons { get; set; }
    }
}
