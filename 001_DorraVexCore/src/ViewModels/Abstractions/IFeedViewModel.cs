/*
 * Describes a paged feed: whether it is empty, whether a page is loading, whether more pages
 * exist, and next-page and refresh commands.
 */
using DorraVex.Core.Commands;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public interface IFeedViewModel
    {
        bool IsEmpty { get; }
        bool IsNextPageLoading { get; }
        bool HasNextPage { get; }
        ISafeAsyncCommand LoadNextPageCommand { get; }
        ISafeAsyncCommand RefreshCommand { get; }
    }
}
