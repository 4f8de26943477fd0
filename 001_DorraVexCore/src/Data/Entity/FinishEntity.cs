/*
 * A finish option with id and name; IsDefault is true when the lower-cased Name equals
 * DEFAULT_FINISH, so Name must not be null.
 */
namespace DorraVex.Core.Data.Entity
{
    public class FinishEntity
    {
        public const string DEFAULT_FINISH = "неважно";

        public int Id { get; set; }
        public string Name { get; set; }

        public bool IsDefault()
        {
            return Name.ToLower() == DEFAULT_FINISH;
        }
    }
}
