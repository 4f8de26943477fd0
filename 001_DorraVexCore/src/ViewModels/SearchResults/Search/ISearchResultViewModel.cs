/*
 * Defines the result views of a search as buildings, flats or map, and a selectable result page
 * exposing titles, a statuses command, on-demand loading, an Appear hook and a settable
 * title-changed callback.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace DorraVex.Core.ViewModels.SearchResults.Search
{
    public enum SearchResultType
    {
        Buildings,
        Flats,
        Map
    }

    public interface ISearchResultViewModel
    {
        SearchResultType Type { get; }
        string Title { get; }
        string CountTitle { get; }
        bool Selected { get; set; }
        IMvxAsyncCommand StatusesCmd { get; }
        Task LoadContentIfNeeded();
        Action TitleChanged { get; set; }
        void Appear();
    }
}
