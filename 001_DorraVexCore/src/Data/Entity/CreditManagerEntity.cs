/*
 * Holds a credit manager's string identifier together with a full name.
 */
namespace DorraVex.Core.Data.Entity
{
    public class CreditManagerEntity
    {
        public string ManagerId { get; set; }
        public string FullName { get; set; }
    }
}
