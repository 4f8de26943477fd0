/*
 * Defines object page kinds, defaulting to Unknown, and a selectable page that loads content for
 * an ObjectEntity with an optional bool callback that is null by default.
 */
using System;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public enum ObjectPageType
    {
        Unknown,
        Info,
        Photos,
        Finish,
        WebCameras
    }

    public interface IObjectPageViewModel
    {
        ObjectPageType Type { get; }
        bool Selected { get; set; }
        void LoadContentIfNeeded(ObjectEntity objectEntity, Action<bool> action = null);
    }
}
