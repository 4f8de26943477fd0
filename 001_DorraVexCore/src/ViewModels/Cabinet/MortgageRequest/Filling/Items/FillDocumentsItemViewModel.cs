/*
 * Shows one document-type section of a mortgage request: a title, a type id and the photos of that
 * type, with a section that can be expanded and collapsed. Adding a photo shows an action sheet to
 * take or pick a picture, then passes the file path and this section to the owner's add callback.
 * AddDocument appends a photo item for a given entity, but the add path here never calls it.
 * Deleting a photo asks for confirmation, removes it from the list, then passes its entity to the
 * delete callback. Tapping a photo opens the preview page with its image URL.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items
{
    public class FillDocumentsItemViewModel : SimpleViewModel, IFillItem
    {
        /// <summary>
        /// A null list becomes an empty one in the constructor. Only InitPhoto reads it, and
        /// AddDocument never adds to it.
        /// </summary>
        private IReadOnlyList<MortgageDocumentEntity> _entities;
        private readonly Action<MortgageDocumentEntity> _deleteCallback;
        private readonly Action<string, FillDocumentsItemViewModel> _addPhotoCallback;
        
        private bool _visibleSection;
        private MvxObservableCollection<FillDocumentPhotoItemViewModel> _photoItems;

        private ISafeAsyncCommand _changeSectionCommand;

        private ISafeAsyncCommand _addPhotoCommand;

        public int TypeId { get; set; }

        public string Title { get; set; }

        public bool VisibleSection
        {
            get => _visibleSection;
            set => SetProperty(ref _visibleSection, value);
        }

        public MvxObservableCollection<FillDocumentPhotoItemViewModel> PhotoItems
        {
            get => _photoItems;
            set => SetProperty(ref _photoItems, value);
        }

        public FillDocumentsItemViewModel(string title, int typeId, IReadOnlyList<MortgageDocumentEntity> entities, Action<string, FillDocumentsItemViewModel> addPhotoCallback, Action<MortgageDocumentEntity> deleteCallback)
        {
            Title = title;
            TypeId = typeId;
            _entities = entities ?? new List<MortgageDocumentEntity>();
            _deleteCallback = deleteCallback;
            _addPhotoCallback = addPhotoCallback;

            InitPhoto();
        }

        /// <summary>
        /// Rebuilding replaces PhotoItems with a new collection made from the constructor's list,
        /// so photos added later through AddDocument are dropped.
        /// </summary>
        public void InitPhoto()
        {
            var photoItems = new List<FillDocumentPhotoItemViewModel>();
            foreach (var entity in _entities)
            {
                photoItems.Add(new FillDocumentPhotoItemViewModel(entity, OnDeletePhoto, OnPreview));
            }

            PhotoItems = new MvxObservableCollection<FillDocumentPhotoItemViewModel>(photoItems);
        }

        public ISafeAsyncCommand ChangeSectionCommand => _changeSectionCommand ?? (_changeSectionCommand = new SafeAsyncCommand(OnChangeSection));

        private async Task OnChangeSection()
        {
            VisibleSection = !VisibleSection;
        }

        public ISafeAsyncCommand AddPhotoCommand => _addPhotoCommand ?? (_addPhotoCommand = new SafeAsyncCommand(OnAddPhoto));

        /// <summary>
        /// Only shows the sheet and returns; the chosen option's lambda runs later, when the user
        /// picks it.
        /// </summary>
        private async Task OnAddPhoto()
        {
            var actions = new List<ActionSheetOption>
            {
                new ActionSheetOption(
                    "Сделать снимок",
                    async () => await OnTakePhotoAsync()),
                new ActionSheetOption(
                    "Выбрать фотографию",
                    async () => await OnChoosePhotoAsync())
            };
            var config = new ActionSheetConfig
            {
                Options = actions,
                Cancel = new ActionSheetOption(AppResources.Cancel)
            };

            Dialog.ActionSheet(config);
        }

        private async Task OnTakePhotoAsync()
        {
            // CompressionQuality is a 0–100 percentage here, so 80 trades a little quality for a
            // smaller file.
            var options = new StoreCameraMediaOptions()
            {
                CompressionQuality = 80,
                PhotoSize = PhotoSize.Large,
            };

            var media = await CrossMedia.Current.TakePhotoAsync(options);

            // Plugin.Media returns null when the user cancels the camera, so nothing is passed on.
            if (media == null)
            {
                return;
            }

            // Only the local file path is passed; this section is sent along so the owner knows
            // which document type it belongs to.
            _addPhotoCallback?.Invoke(media.Path, this);
        }

        private async Task OnChoosePhotoAsync()
        {
            var options = new PickMediaOptions()
            {
                PhotoSize = PhotoSize.Large,
                CompressionQuality = 80
            };

            var file = await CrossMedia.Current.PickPhotoAsync(options);

            // Null means the user left the picker without choosing a photo.
            if (file == null)
            {
                return;
            }
            
            _addPhotoCallback?.Invoke(file.Path, this);
        }

        /// <summary>
        /// New items get the same delete and preview handlers as the initial ones, so they behave
        /// the same way.
        /// </summary>
        public void AddDocument(MortgageDocumentEntity documentEntity)
        {
            PhotoItems.Add(new FillDocumentPhotoItemViewModel(documentEntity, OnDeletePhoto, OnPreview));
        }

        private void OnPreview(FillDocumentPhotoItemViewModel photoItemViewModel)
        {
            NavigationService.Navigate<PreviewDocumentViewModel, DocumentPreviewNavigationArgs>(new DocumentPreviewNavigationArgs { ImageUrl = photoItemViewModel.ImageUrl });
        }

        /// <summary>
        /// Dialog.Confirm returns at once; the answer arrives later through OnAction, so nothing is
        /// removed here.
        /// </summary>
        protected void OnDeletePhoto(FillDocumentPhotoItemViewModel viewModel)
        {
            var config = new ConfirmConfig()
            {
                Message = AppStrings.DeleteDocumentQuestion,
                CancelText = AppResources.Cancel,
                OkText = AppStrings.Yes,
                OnAction = isConfirm => HandleConfirmDeletePhoto(isConfirm, viewModel)
            };
            Dialog.Confirm(config);
        }

        private void HandleConfirmDeletePhoto(bool isConfirm, FillDocumentPhotoItemViewModel viewModel)
        {
            if (isConfirm)
            {
                // The item is taken out of the list before the delete callback runs, so the owner
                // gets an entity that is no longer shown.
                PhotoItems.Remove(viewModel);
                _deleteCallback?.Invoke(viewModel.Entity);
            }
        }
    }
}
