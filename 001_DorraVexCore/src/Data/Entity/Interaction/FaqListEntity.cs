namespace DorraVex.Core.Data.Entity.Interaction
{
    /// <summary>
    /// FAQ list row: the question only.
    /// </summary>
    public class FaqListEntity
    {
        public int Id { get; set; }
        public string Question { get; set; }
    }
}
