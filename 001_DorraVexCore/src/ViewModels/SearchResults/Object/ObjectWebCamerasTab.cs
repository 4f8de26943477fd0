/*
 * Web-camera tab of an object page. It reports the WebCameras page type, a fixed title and a
 * bindable Selected flag; its LoadContentIfNeeded body is empty.
 */
using System;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public class ObjectWebCamerasTab : BasePageModel, IObjectPageViewModel
    {
        bool selected;

        public ObjectWebCamerasTab()
        {
        }

        public ObjectPageType Type => ObjectPageType.WebCameras;

        public bool Selected
        {
            get => selected;
            set => SetProperty(ref selected, value);
        }

        public override string Title { get => "ВЕБ-КАМЕРА"; }

        public void LoadContentIfNeeded(ObjectEntity objectEntity, Action<bool> action = null)
        {
        }
    }
}
