using System;

namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// Developer's special offer; the dates and developer id stay null when the server leaves them
    /// out.
    /// </summary>
    public class OfferEntity
    {
        public int Id { get; set; }
        public int? DeveloperId { get; set; }
        public string DeveloperName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PreviewDescription { get; set; }
        public string DescriptionText { get; set; }
        public string Image { get; set; }
        public string DeveloperLogo { get; set; }
        public DateTime? DateStart { get; set; }
        public DateTime? DateEnd { get; set; }
    }
}
