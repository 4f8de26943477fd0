/*
 * Tracks which request sections are filled, with one flag each.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class FillStatusEntity
    {
        public bool Experience { get; set; }
        public bool Family { get; set; }
        public bool Education { get; set; }
        public bool Transport { get; set; }
        public bool Estate { get; set; }
        public bool Work { get; set; }
        public bool Passport { get; set; }
        public bool Personal { get; set; }
        public bool Credit { get; set; }
        public bool Documents { get; set; }
        public bool All { get; set; }
        /// <summary>
        /// Borrower is computed: it is true only when Personal, Work, Passport and Documents are
        /// all true, while All is set separately and is not derived.
        /// </summary>
        public bool Borrower => Personal && Work && Passport && Documents;
    }
}
