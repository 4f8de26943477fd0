/*
 * Carries an autocompletion suggestion: a numeric id, a display name and its
 * AutocompletionEntityType category.
 */
namespace DorraVex.Core.Data.Entity
{
    public class AutocompletionEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public AutocompletionEntityType Type { get; set; }
    }
}
