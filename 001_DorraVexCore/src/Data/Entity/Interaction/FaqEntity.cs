namespace DorraVex.Core.Data.Entity.Interaction
{
    /// <summary>
    /// Full FAQ entry with its answer.
    /// </summary>
    public class FaqEntity
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}
