namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// One row of a developer's information menu; base for bookings and trade terms.
    /// </summary>
    public class InformationEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
