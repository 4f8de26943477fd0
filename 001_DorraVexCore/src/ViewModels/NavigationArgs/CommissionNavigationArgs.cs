using DorraVex.Core.Data.DTO.SearchResult.Commission;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Opens the commission page with the commission already loaded. Id and Title are the
    /// object's; FlatId is set only when the page is opened from a flat, and ObjectNavigation,
    /// when set, is the object page the "go to complex" button opens.
    /// </summary>
    public class CommissionNavigationArgs
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public int? FlatId { get; set; }

        public int StatusId { get; set; }

        public string Developer { get; set; }

        public bool IsCommercial { get; set; }

        public CommissionDto Commission { get; set; }

        public ObjectNavigationArgs ObjectNavigation { get; set; }
    }
}
