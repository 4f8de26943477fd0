using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Photos
{
    /// <summary>
    /// Full-screen gallery over the photos passed in, opened at the chosen one; the view reports
    /// the photo in view back through SelectedIndex, and sharing acts on that photo.
    /// </summary>
    public class PhotoDetailsViewModel : BasePageModel<PhotoDetailsNavigationArgs>
    {
        private int _selectedIndex;

        public PhotoDetailsViewModel()
        {
            ShareCommand = new SafeAsyncCommand(ShareAsync);
        }

        public MvxObservableCollection<PhotoDetailsItemViewModel> Items { get; } = new MvxObservableCollection<PhotoDetailsItemViewModel>();

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => SetProperty(ref _selectedIndex, value);
        }

        public ISafeAsyncCommand ShareCommand { get; }

        public override void Prepare(PhotoDetailsNavigationArgs parameter)
        {
            Title = parameter.Title;
            Subtitle = parameter.Subtitle;

            // Captions pair with the photos by position; a photo past the end of the captions gets
            // none.
            var comments = parameter.Comments?.ToList();
            Items.ReplaceWith(parameter.Urls.Select((url, index) =>
                new PhotoDetailsItemViewModel(url, parameter.Rotate, comments?.ElementAtOrDefault(index))));

            // The sender does not check the index (a photo missing from the list gives -1), so an
            // index out of range opens the first photo.
            SelectedIndex = parameter.SelectedIndex >= 0 && parameter.SelectedIndex < Items.Count
                ? parameter.SelectedIndex
                : 0;
        }

        /// <summary>
        /// Downloads the photo in view into the cache folder under the last segment of its URL and
        /// hands the file to the share sheet.
        /// </summary>
        private async Task ShareAsync()
        {
            var url = Items.ElementAtOrDefault(SelectedIndex)?.Url;
            if (url.IsNullOrEmpty())
            {
                return;
            }

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, AppStrings.Ok);
                return;
            }

            // Loading doubles as a busy flag, so a second tap while sharing does nothing.
            if (Loading)
            {
                return;
            }

            Loading = true;

            string localPath = Path.Combine(FileSystem.CacheDirectory, url.Split('/').LastOrDefault());

            void Copy(Stream streamFromWriter)
            {
                using (var fileStream = new FileStream(localPath, FileMode.Create, FileAccess.Write))
                {
                    streamFromWriter.CopyTo(fileStream);
                }
            }

            try
            {
                if (await Mvx.IoCProvider.Resolve<ISearchObjectsService>().GetDocumentFile(url, Copy))
                {
                    await Share.RequestAsync(new ShareFileRequest
                    {
                        File = new ShareFile(localPath),
                        Title = AppStrings.ShareString
                    });
                }
            }
            catch (Exception e)
            {
                Dialog.Alert(e.Message, null, AppStrings.Ok);
            }
            finally
            {
                Loading = false;
            }
        }
    }
}
