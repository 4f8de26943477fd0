/*
 * Declares a flat page whose only page type is RecentViewed, exposing a title, selection state, an
 * observable collection of FlatItem, an item click command and asynchronous on-demand loading.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Flats
{

    public enum FlatPageType
    {
        RecentViewed
    }
    public interface IFlatPage
    {
        string Title { get; }
        FlatPageType PageType { get;  }
        bool Selected { get; set; }
        Task LoadContentIfNeeded();
        IMvxCommand ClickItemCommand { get; }
        MvxObservableCollection<FlatItem> Items { get; set; }
    }
}
