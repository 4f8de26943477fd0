using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Contacts;

namespace DorraVex.Core.ViewModels.Contacts
{
    /// <summary>
    /// A titled group of the contacts list with its persons.
    /// </summary>
    public class ContactGroupViewModel
    {
        public string Title { get; private set; }
        public List<ContactItemViewModel> Persons { get; private set; }

        public ContactGroupViewModel(ContactEntity entity, Func<ContactItemViewModel, Task> personSelected)
        {
            Title = entity.Title;
            // A group that came without persons shows none.
            Persons = entity.Persons?.Select(person => new ContactItemViewModel(person, personSelected)).ToList()
                      ?? new List<ContactItemViewModel>();
        }
    }
}
