/*
 * Setters are internal, so only code in this assembly can fill CanCreate and ClientId.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest
{
    public class MortgageRequestStatusEntity
    {
        public bool CanCreate { get; internal set; }
        public int ClientId { get; internal set; }
    }
}
