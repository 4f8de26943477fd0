namespace DorraVex.Core.Helpers.Validation.MortgageRequest
{
    /// <summary>
    /// Client data of a booking as shown on the form, checked by PersonalInformationValidator.
    /// Birthday, gender and payment form are their displayed texts.
    /// </summary>
    public class PersonalInformation
    {
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Patronymic { get; set; }
        public string Phone { get; set; }
        public string Birthday { get; set; }
        public string PaymentForm { get; set; }
        public string Gender { get; set; }
    }
}
