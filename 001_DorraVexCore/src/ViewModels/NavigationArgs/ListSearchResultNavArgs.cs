using System;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// The search shared by the results tabs, and the host's callback to run when the list's
    /// count title changes.
    /// </summary>
    public class ListSearchResultNavArgs
    {
        public ListSearchResultNavArgs(SearchObjectsEntity searchObjectsEntity, Action updateTitleEvent)
        {
            SearchObjectsEntity = searchObjectsEntity;
            UpdateTitleEvent = updateTitleEvent;
        }

        public SearchObjectsEntity SearchObjectsEntity { get; }

        public Action UpdateTitleEvent { get; }
    }
}
