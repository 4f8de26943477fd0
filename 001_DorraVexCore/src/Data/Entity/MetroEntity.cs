namespace DorraVex.Core.Data.Entity
{
    /// <summary>
    /// Metro station reference by id and name.
    /// </summary>
    public class MetroEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
