namespace DorraVex.Core.Data.Entity.Filter
{
    /// <summary>
    /// Apartment-type option of the search filter: Key is sent to the server ("1" means any),
    /// Value is shown.
    /// </summary>
    public class ApartmentFilterEntity
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
