/*
 * Builds the full-screen gallery from the navigation args in Prepare. Each URL in the args becomes
 * one photo item, and every item gets the args' single Rotate flag.
 */
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;

namespace DorraVex.Core.ViewModels.Contacts
{
    /// <summary>
    /// A contact's photos full screen, one a page; CloseCommand leaves.
    /// </summary>
    public class ContactPhotoViewModel : BasePageModel<PhotoDetailsNavigationArgs>
    {
        private MvxObservableCollection<ContactPhotoItemViewModel> items;
        public MvxObservableCollection<ContactPhotoItemViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public override void Prepare(PhotoDetailsNavigationArgs parameter)
        {
            Title = parameter.Title;
            // The collection is assigned through Items, so SetProperty raises the change
            // notification for a view that is already bound.
            Items = new MvxObservableCollection<ContactPhotoItemViewModel>(
                parameter.Urls.Select(url => new ContactPhotoItemViewModel(url, parameter.Rotate)));
        }
    }
}
