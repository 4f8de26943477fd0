/*
 * Result of registering a request: a success flag and a token.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest
{
    public class MortgageRequestRegistrationEntity
    {
        public bool IsSuccessRegistration { get; set; }
        public string Token { get; set; }
    }
}
