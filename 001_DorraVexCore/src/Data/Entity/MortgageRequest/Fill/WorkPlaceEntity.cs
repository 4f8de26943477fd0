namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    /// <summary>
    /// One work place of the borrower; every value is text as the form takes it.
    /// </summary>
    public class WorkPlaceEntity
    {
        /// <summary>
        /// Null for a work place the server has not stored yet.
        /// </summary>
        public int? Id { get; set; }
        public bool IsNew => !Id.HasValue;
        public string Employment { get; set; }
        public string OrganisationName { get; set; }
        public string Position { get; set; }
        public string Experience { get; set; }
        public string Incoming { get; set; }
        public string OrganisationInn { get; set; }
        public string TypeOwner { get; set; }
        public string FieldActivity { get; set; }
        public string StaffCount { get; set; }
        public string OrganisationAge { get; set; }
        public string Address { get; set; }
        public string OrganisationWebSite { get; set; }
        public string OrganisationPhone { get; set; }
    }
}
