/*
 * Autocompletion result kinds, with explicit values 0 through 3 fixing each number.
 */
namespace DorraVex.Core.Data.Entity
{
    public enum AutocompletionEntityType
    {
        Object = 0,
        Area = 1,
        Metro = 2,
        Developer = 3,
    }
}
