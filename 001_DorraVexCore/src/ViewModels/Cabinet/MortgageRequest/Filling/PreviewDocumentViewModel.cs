/*
 * Shows one document image whose URL arrives in the navigation arguments, and closes itself
 * through its close command. Prepare copies the URL through the notifying setter, so a bound image
 * updates when it changes.
 */
using System.Threading.Tasks;
using DorraVex.Core.Commands;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling
{
    public class PreviewDocumentViewModel : BasePageModel<DocumentPreviewNavigationArgs>
    {
        private string _imageUrl;

        private ISafeAsyncCommand _closeCommand;
        
        public string ImageUrl
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }

        public override void Prepare(DocumentPreviewNavigationArgs parameter)
        {
            ImageUrl = parameter.ImageUrl;
        }

        public ISafeAsyncCommand CloseCommand => _closeCommand ?? (_closeCommand = new SafeAsyncCommand(OnClose));

        /// <summary>
        /// Returns the CloseAsync task directly, with no async wrapper, so the command awaits the
        /// close itself.
        /// </summary>
        private Task OnClose()
        {
            return CloseAsync();
        }
    }
}
