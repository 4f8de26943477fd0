/*
 * Wraps one PersonEntity from a contact group and shows its fields through read-only pass-through
 * properties. A selection goes to the delegate the group was built with, so navigation stays with
 * the owner of the list.
 */
using System;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Contacts;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Contacts
{
    /// <summary>
    /// One person in the contacts list; selecting it hands the person to the owner's callback.
    /// </summary>
    public class ContactItemViewModel : FeedItemViewModel<PersonEntity>
    {
        private readonly Func<ContactItemViewModel, Task> personSelected;

        public ContactItemViewModel(PersonEntity entity, Func<ContactItemViewModel, Task> personSelected) : base(entity)
        {
            this.personSelected = personSelected;
        }

        public int Id => Entity.Id;
        public string Name => Entity.Name;
        public string Image => Entity.Image;
        public string Phone => Entity.Phone;
        public string MobilePhone => Entity.MobilePhone;
        /// <summary>
        /// Email reads the entity's Emil field, as the contact page's Email does.
        /// </summary>
        public string Email => Entity.Emil;

        protected override Task SelectAsync()
        {
            return personSelected(this);
        }
    }
}
