namespace DorraVex.Core.Data.Entity.Contacts
{
    /// <summary>
    /// Contact person; MobilePhone comes without spaces.
    /// </summary>
    public class PersonEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string MobilePhone { get; set; }
        public string Phone { get; set; }
        public string Emil { get; set; }
    }
}
