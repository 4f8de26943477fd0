/*
 * Input for registering a request: the client's full name plus client and flat ids.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest
{
    public class MortgageRequestRegistrationInfoEntity
    {
        public string FullName { get; set; }
        public int ClientId { get; set; }
        public int FlatId { get; set; }
    }
}
