/*
 * View model for a document viewer screen, opened with DocumentNavigationArgs. Prepare splits the
 * incoming title into a display name and a lower-cased extension. It then decides whether the file
 * is an image or a type the current platform can show (CanOpenFile). Initialize runs after
 * Prepare; for files that are neither, it hands local files to the system launcher and remote ones
 * to the platform URL opener. The download command either fetches a remote file into app data
 * under its full original name or shares the local path directly.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.IO;
using MvvmCross;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.Data.Managers.SearchObjects;
using MvvmCross.Commands;
using Xamarin.Essentials;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interfaces;

namespace DorraVex.Core.ViewModels.SearchResults.Object.Documents
{
    public class OpenDocumentViewModel : BasePageModel, IMvxViewModel<DocumentNavigationArgs>
    {
        string _title;

        string _url;

        /// <summary>
        /// Keeps the full incoming title, including its extension, which Title drops.
        /// </summary>
        string _fileName;

        ICommand _downloadCommand;

        public override string Title { get => _title; set => SetProperty(ref _title, value); }

        public string Url { get => _url; set => SetProperty(ref _url, value); }

        /// <summary>
        /// Set only on iOS and Android for non-image files; on other platforms it stays false.
        /// </summary>
        public bool CanOpenFile { get; set; }

        public bool IsImage { get; set; }

        public bool IsLocalFile { get; set; }

        public bool HasSubtitle { get; private set; }

        public ICommand DownloadCommand => _downloadCommand ?? (_downloadCommand = new MvxAsyncCommand(DownloadAndShareFileAsync));

        public override async Task Initialize()
        {
            // Images and viewable types need no action here, because the screen itself displays
            // them.
            if (!CanOpenFile && !IsImage)
            {
                if (IsLocalFile)
                {
                    await Launcher.OpenAsync(new OpenFileRequest(Title, new ReadOnlyFile(Url)));
                }
                else
                {
                    // The platform URL opener is resolved and called on a thread-pool thread
                    // through Task.Run.
                    await Task.Run(() =>
                    {
                        var platformService = Mvx.IoCProvider.Resolve<IPlatformAction>();
                        platformService.OpenUrl(Url);
                    });
                }
            }
        }

        public void Prepare(DocumentNavigationArgs parameter)
        {
            IsLocalFile = parameter.IsLocalFile;
            _fileName = parameter.Title;

            if (parameter.Title.Contains("."))
            {
                // Only the last extension is removed: "Report.v2.docx" is shown as "Report.v2".
                Title = parameter.Title.Substring(0, parameter.Title.LastIndexOf('.'));
            }
            else
            {
                Title = parameter.Title;
            }

            if (parameter.Subtitle.IsNotNullNorEmpty())
            {
                Subtitle = parameter.Subtitle;
                HasSubtitle = true;
            }

            Url = parameter.Url;

            // Same extension rule as the display title. "Scan.JPG" gives "jpg". With no dot, the
            // whole title is lower-cased, so "README" becomes "readme", matches no case, and
            // leaves CanOpenFile false.
            int start = parameter.Title.LastIndexOf('.') + 1;
            int end = parameter.Title.Length;
            string substring = parameter.Title.Substring(start, end - start);
            substring = substring.ToLower();

            // Images return early, so CanOpenFile keeps its default and no change notification is
            // raised for it.
            if (substring == "jpg" || substring == "jpeg" || substring == "png")
            {
                IsImage = true;
                // IsImage and CanOpenFile are plain auto-properties, so their change notifications
                // are raised by hand.
                RaisePropertyChanged(nameof(IsImage));
                return;
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On iOS, PDF, PowerPoint ppt, Word and Excel files count as viewable; any other
                // extension does not.
                switch (substring)
                {
                    case "pdf":
                        CanOpenFile = true;
                        break;
                    case "ppt":
                        CanOpenFile = true;
                        break;
                    case "doc":
                        CanOpenFile = true;
                        break;
                    case "docx":
                        CanOpenFile = true;
                        break;
                    case "xls":
                        CanOpenFile = true;
                        break;
                    case "xlsx":
                        CanOpenFile = true;
                        break;
                    default:
                        CanOpenFile = false;
                        break;
                }
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // On Android, html, svg and the image extensions count as viewable.
                switch (substring)
                {
                    case "html":
                        CanOpenFile = true;
                        break;
                    case "svg":
                        CanOpenFile = true;
                        break;
                    case "png":
                        CanOpenFile = true;
                        break;
                    case "jpg":
                        CanOpenFile = true;
                        break;
                    case "jpeg":
                        CanOpenFile = true;
                        break;
                    default:
                        CanOpenFile = false;
                        break;
                }
            }

            RaisePropertyChanged(nameof(CanOpenFile));
        }

        public async Task DownloadAndShareFileAsync()
        {
            Loading = true;

            // A remote Url must be downloaded first; a local Url is already a file path.
            if (!IsLocalFile)
            {
                // The original title keeps its extension, so the saved file can be opened by type.
                string localPath = Path.Combine(FileSystem.AppDataDirectory, Path.GetFileName(_fileName));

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

                    if (await searchObjectsService.GetDocumentFile(Url, action))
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
                    // The alert is shown, the busy flag is cleared and the method returns, so the
                    // share sheet is skipped.
                    Dialog.Alert(ex.Message, null, "ОК");
                    Loading = false;
                    return;
                }
            }
            else
            {
                // A local file is shared straight from its path without copying it.
                var shareFile = new ShareFile(Url);
                var shareRequest = new ShareFileRequest
                {
                    Title = "Поделиться",
                    File = shareFile
                };

                await Share.RequestAsync(shareRequest);
            }

            Loading = false;

        }
    }
}
