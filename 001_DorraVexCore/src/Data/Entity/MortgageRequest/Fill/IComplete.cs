/*
 * Contract for any object that reports, read-only, whether it is completed.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public interface IComplete
    {
        bool IsCompleted { get; }
    }
}
