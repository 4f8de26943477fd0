/*
 * Defines developer page kinds, with Unknown as the default value, and a selectable page contract
 * that loads its content asynchronously when needed.
 */
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.Developers
{
    public enum PageType
    {
        Unknown,
        SpecialOffers,
        Booking,
        DealsMaking,
        Objects
    }

    public interface IDeveloperPageViewModel
    {
        PageType Type { get; }
        string Title { get;  }
        bool Selected { get; set; }
        Task LoadContentIfNeeded();
    }
}
