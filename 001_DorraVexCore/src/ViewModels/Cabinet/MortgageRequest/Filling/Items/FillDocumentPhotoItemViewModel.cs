/*
 * Represents one document photo in a list, keeping its entity and the preview URL taken from that
 * entity. Delete and image taps are not handled here: each is forwarded, with this item, to the
 * callback given by the owning list, which decides what happens. Both commands are created lazily
 * and reused.
 */
using System;
using System.Threading.Tasks;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items
{
    public class FillDocumentPhotoItemViewModel : SimpleViewModel
    {
        private readonly Action<FillDocumentPhotoItemViewModel> _deleteCallback;
        private readonly Action<FillDocumentPhotoItemViewModel> _previewCallback;

        private ISafeAsyncCommand _deleteCommand;

        private ISafeAsyncCommand _imageClickCommand;

        public MortgageDocumentEntity Entity { get; }

        /// <summary>
        /// Copied from entity.Preview at construction; this is the URL the owner passes on when
        /// opening the preview.
        /// </summary>
        public string ImageUrl { get; set; }

        public FillDocumentPhotoItemViewModel(MortgageDocumentEntity entity, Action<FillDocumentPhotoItemViewModel> deleteCallback, Action<FillDocumentPhotoItemViewModel> previewCallback)
        {
            Entity = entity;
            ImageUrl = entity.Preview;
            _deleteCallback = deleteCallback;
            _previewCallback = previewCallback;
        }

        public ISafeAsyncCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new SafeAsyncCommand(OnDelete));

        private async Task OnDelete()
        {
            // With a null callback the tap does nothing.
            _deleteCallback?.Invoke(this);
        }
        public ISafeAsyncCommand ImageClickCommand => _imageClickCommand ?? (_imageClickCommand = new SafeAsyncCommand(OnClick));

        private async Task OnClick()
        {
            _previewCallback?.Invoke(this);
        }
    }
}
