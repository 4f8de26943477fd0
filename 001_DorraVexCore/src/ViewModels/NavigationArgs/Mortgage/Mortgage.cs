/*
 * Navigation argument types for the mortgage request screens. The three subclasses inherit Token
 * and add a nullable Id, a Transport flag or a request entity. The document preview args stand
 * alone.
 */
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Entity.MortgageRequest;

namespace DorraVex.Core.ViewModels.NavigationArgs.Mortgage
{
    public class MortgageRequestNavigationArgs
    {
        public string Token { get; set; }
    }

    public class CoBorrowerNavigationArgs : MortgageRequestNavigationArgs
    {
        public int? Id { get; set; }
    }

    public class EstateNavigationArgs : MortgageRequestNavigationArgs
    {
        public bool Transport { get; set; }
    }

    public class BankRequestNavigationArgs : MortgageRequestNavigationArgs
    {
        public MortgageRequestEntity RequestEntity { get; set; }
    }

    public class DocumentPreviewNavigationArgs
    {
        public string ImageUrl { get; set; }
    }
}
