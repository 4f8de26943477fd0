/*
 * One node of a document tree built from a flat list of DTOs; the node is either a folder or a
 * file. A folder defers building its child view models: the constructor wraps the lookup in an
 * unstarted Task, and OnClick runs it synchronously on the first tap, so the shared list is
 * scanned only when the folder is opened. Expanding or collapsing a folder passes its children to
 * the show and hide delegates supplied by the owning documents view model. Tapping a file calls
 * the open delegate with its link and titles. A file can also be downloaded into app data and
 * handed to the system share sheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Object.Documents
{
    public class DocumentItemViewModel : SimpleViewModel
    {
        bool _loading;

        bool isExpanded;

        ICommand _clickCommand;

        ICommand _downloadCommand;

        #region Extended properties

        /// <summary>
        /// Stays null when no DTO in the list has this folder's Id as ParentId, so the show and
        /// hide delegates can receive null.
        /// </summary>
        List<DocumentItemViewModel> _childrens;

        string _parentTitle;

        string _rootFolderTitle;

        /// <summary>
        /// Guards the cold task below, which can only be run once; OnClick sets it after the first
        /// run.
        /// </summary>
        bool _loadedChildrens;

        Task _loadChildrensTask;

        #endregion Extended properties

        public int Id { get; set; }

        public int NestingIndex { get; }

        public string Title { get; set; }

        public int ParentId { get; set; }

        public bool IsFile { get; set; }

        public string FileLink { get; set; }

        public string FileType { get; set; }

        public bool Loading { get => _loading; set => SetProperty(ref _loading, value); }

        public bool IsExpanded { get => isExpanded; set => SetProperty(ref isExpanded, value); }

        public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));

        public ICommand DownloadCommand
        {
            get
            {
                if (!IsFile)
                {
                    // For a folder there is nothing to download, so this returns the same cached
                    // click command and tapping it toggles the folder.
                    return _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));
                }
                else
                {
                    return _downloadCommand ?? (_downloadCommand = new MvxAsyncCommand(DownloadAndShareFileAsync));
                }
            }
        }

        public DocumentsViewModel.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }

        public DocumentsViewModel.HideSectionDetailsAsync HideSectionDetailsCommand { get; }

        public DocumentsViewModel.OpenFileAsync OpenFileCommand { get; }

        public DocumentItemViewModel(
            DocumentsDto dto,
            string parentTitle,
            string rootFolderTitle,
            int nestingIndex,
            IEnumerable<DocumentsDto> otherItems,
            DocumentsViewModel.ShowSectionDetailsAsync showSectionDetails,
            DocumentsViewModel.HideSectionDetailsAsync hideSectionDetails,
            DocumentsViewModel.OpenFileAsync openFile)
        {
            Id = dto.Id;
            Title = dto.Title;
            ParentId = dto.ParentId;
            // Only the exact Type value "file" makes a file; any other value, including null, is
            // treated as a folder.
            IsFile = dto.Type == "file";
            FileLink = dto.Href;
            NestingIndex = nestingIndex;
            ShowSectionDetailsCommand = showSectionDetails;
            HideSectionDetailsCommand = hideSectionDetails;
            OpenFileCommand = openFile;

            _parentTitle = parentTitle;

            // A top-level folder has no root title yet and becomes its own root, and its
            // descendants inherit that root. Example: in folder "A" > folder "B" > "x.pdf", the
            // file gets root "A" and parent "B".
            if (rootFolderTitle.IsNullOrEmpty() && !IsFile)
            {
                _rootFolderTitle = Title;
            }
            else
            {
                _rootFolderTitle = rootFolderTitle;
            }

            if (!IsFile)
            {
                _loadChildrensTask = new Task(() =>
                {
                    // Each child gets this node's Title as its parent title and NestingIndex + 1.
                    // Grandchildren are deferred in the same way until their own folder is tapped.
                    var subItems = otherItems.Where(item => item.ParentId == Id)
                                    .Select(item => new DocumentItemViewModel(item,
                                                                    Title,
                                                                    _rootFolderTitle,
                                                                    NestingIndex + 1,
                                                                    otherItems,
                                                                    showSectionDetails,
                                                                    hideSectionDetails,
                                                                    openFile));

                    if (subItems.IsNotNullNorEmpty())
                    {
                        _childrens = new List<DocumentItemViewModel>(subItems);
                    }
                });
            }

            if (IsFile)
            {
                // The extension is the text after the last dot, in lower case. "Plan.PDF" gives
                // start 5 and "pdf". With no dot, LastIndexOf returns -1, start becomes 0, and the
                // whole title is used.
                int start = Title.LastIndexOf('.') + 1;
                int end = Title.Length;
                string substring = Title.Substring(start, end - start);
                substring = substring.ToLower();

                FileType = substring;
            }
        }

        public async Task DownloadAndShareFileAsync()
        {
            Loading = true;

            // Path.GetFileName keeps only the last path segment of the title. FileMode.Create
            // overwrites any earlier download of the same name.
            string localPath = Path.Combine(FileSystem.AppDataDirectory, Path.GetFileName(Title));

            // The service calls this with the response stream, and the stream is copied into the
            // local file.
            Action<Stream> action = (streamFromWriter) =>
            {

                using (var fileStream = new FileStream(localPath, FileMode.Create, FileAccess.Write))
                {
                    streamFromWriter.CopyTo(fileStream);
                }

            };

            try
            {
                var searchObjectsService = Mvx.IoCProvider.Resolve<ISearchObjectsService>();

                // The share sheet opens only when the service reports success.
                if (await searchObjectsService.GetDocumentFile(FileLink, action))
                {
                    var shareFile = new ShareFile(localPath);
                    var shareRequest = new ShareFileRequest
                    {
                        Title = "Поделиться",
                        File = shareFile
                    };

                    await Share.RequestAsync(shareRequest);
                }
            }
            catch (Exception ex)
            {
                // On failure the busy flag is cleared and the exception message is shown. The
                // assignment after the try block clears the flag again.
                Loading = false;

                Dialog.Alert(ex.Message, null, "ОК");
            }

            Loading = false;
        }

        void OnClick()
        {
            if (IsFile)
            {
                // The caption joins the parent and file titles, for example "Docs - plan.pdf"; the
                // root folder title is passed separately.
                OpenFileCommand(FileLink, $"{_parentTitle} - {Title}", _rootFolderTitle);
            }
            else
            {
                if (!_loadedChildrens)
                {
                    // The first tap builds _childrens on the calling thread before the show
                    // delegate needs them.
                    _loadChildrensTask.RunSynchronously();
                    _loadedChildrens = true;
                }

                // The state is toggled first, so the new value decides whether the children are
                // shown or hidden.
                IsExpanded = !IsExpanded;

                if (IsExpanded)
                {
                    ShowSectionDetailsCommand(_childrens, this);
                }
                else
                {
                    HideSectionDetailsCommand(_childrens, this);
                }
            }
        }
    }
}
