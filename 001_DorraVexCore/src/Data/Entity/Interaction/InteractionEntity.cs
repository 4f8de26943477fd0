namespace DorraVex.Core.Data.Entity.Interaction
{
    /// <summary>
    /// Full interaction page with its text.
    /// </summary>
    public class InteractionEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
    }
}
