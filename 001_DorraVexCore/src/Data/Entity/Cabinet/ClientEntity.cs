using System;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// Agent's client. Birthday stays null when the server sent none or sent it in another form
    /// than "yyyy-MM-dd".
    /// </summary>
    public class ClientEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string SecondName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string DateAdd { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Null when the server did not say whether the client has a transaction.
        /// </summary>
        public bool? Transaction { get; set; }
        public string Sex { get; set; }
        public DateTime? Birthday { get; set; }
    }
}
