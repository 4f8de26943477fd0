using System;

namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    /// <summary>
    /// Personal section of the mortgage form.
    /// </summary>
    public class PersonalInfoEntity
    {
        public string Name { get; set; }
        /// <summary>
        /// The surname; the name keeps the transfer object's spelling.
        /// </summary>
        public string Surame { get; set; }
        public string Patronymic { get; set; }
        public DateTime Birthday { get; set; }
        public string Gender { get; set; }
        public string Nationality { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public bool IsSurnameChanged { get; set; }
        public string PreviousSurname { get; set; }
        /// <summary>
        /// Null when the surname was not changed or the date is unknown.
        /// </summary>
        public DateTime? SurnameChangeDate { get; set; }
    }
}
