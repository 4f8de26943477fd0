namespace DorraVex.Core.Helpers.Validation.MortgageRequest
{
    /// <summary>
    /// Holds the e-mail a form is about to save, so that EmailValidator can check it.
    /// </summary>
    public class EmailObject
    {
        public string Email { get; set; }
    }
}
