namespace DorraVex.Core.Data.Entity.Interaction
{
    /// <summary>
    /// Interaction list row, without the text.
    /// </summary>
    public class InteractionListEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
