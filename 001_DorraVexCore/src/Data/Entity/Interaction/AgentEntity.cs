namespace DorraVex.Core.Data.Entity.Interaction
{
    /// <summary>
    /// Agent of the black list: full name, INN and organization.
    /// </summary>
    public class AgentEntity
    {
        public string Name { get; set; }
        public string LastName { get; set; }
        public string SecondName { get; set; }
        public string INN { get; set; }
        public string Organization { get; set; }
    }
}
