/*
 * Holds a finish photo's title and image URL, both given to the constructor and settable
 * afterwards.
 */
using MvvmCross.Commands;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public class FinishItemViewModel : BasePageModel
    {
        public string PhotoTitle { get; set; }
        public string ImageUrl { get; set; }

        public IMvxAsyncCommand SelectItemCommand { get; }

        public FinishItemViewModel(string title, string imageUrl)
        {
            PhotoTitle = title;
            ImageUrl = imageUrl;
        }
    }
}
