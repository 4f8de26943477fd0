namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// Developer by id and name; kept in the search filter settings.
    /// </summary>
    public class DeveloperEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
