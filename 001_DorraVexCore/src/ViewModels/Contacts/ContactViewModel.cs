/*
 * Shows one contact person loaded by id. Prepare stores the id and title from navigation, then
 * Initialize fetches the person through the contacts manager. The displayed properties all read
 * the stored entity, so they stay null until one RaiseAllPropertiesChanged after the load. The
 * commands call the desk or mobile number, start an e-mail or open the photo in the gallery, and
 * each first checks that its value is present.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity.Contacts;
using DorraVex.Core.Data.Managers.Contacts;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Contacts
{
    /// <summary>
    /// One contact person with photo, phones and e-mail; a tap on the photo opens it full screen.
    /// </summary>
    public class ContactViewModel : BasePageModel<IdTitleNavigationArgs>
    {
        private readonly IContactsManager contactsManager;
        /// <summary>
        /// Prepare sets this, and MvvmCross runs Prepare before Initialize, which reads it in
        /// LoadData.
        /// </summary>
        private int personId;
        /// <summary>
        /// Null until loaded, and when the person was not found.
        /// </summary>
        private PersonEntity person;

        public ContactViewModel(IContactsManager contactsManager)
        {
            this.contactsManager = contactsManager;
        }

        #region Properties
        public string Name => person?.Name;
        public string Image => person?.Image;
        public string Phone => person?.Phone;
        public string MobilePhone => person?.MobilePhone;
        public string Email => person?.Emil;

        private IMvxCommand callCommand;
        /// <summary>
        /// The command is created on first access and reused after that. The number is read when
        /// the command runs, so it picks up the loaded person.
        /// </summary>
        public IMvxCommand CallCommand => callCommand ??=
            new MvxCommand(() => Call(Phone));

        private IMvxCommand callMobileCommand;
        public IMvxCommand CallMobileCommand => callMobileCommand ??=
            new MvxCommand(() => Call(MobilePhone));

        private IMvxCommand emailCommand;
        public IMvxCommand EmailCommand => emailCommand ??=
            new MvxAsyncCommand(OnEmailExecute);

        private IMvxCommand photoCommand;
        public IMvxCommand PhotoCommand => photoCommand ??=
            new MvxAsyncCommand(OnPhotoExecute);
        #endregion

        public override void Prepare(IdTitleNavigationArgs parameter)
        {
            personId = parameter.Id;
            Title = parameter.Title;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        #region Supportive functions
        /// <summary>
        /// A missing number does nothing, and a failure to open the dialer is swallowed.
        /// </summary>
        private void Call(string number)
        {
            if (number.IsNullOrEmpty())
                return;

            try
            {
                PhoneDialer.Open(number);
            }
            catch
            {
            }
        }

        private async Task OnEmailExecute()
        {
            if (Email.IsNullOrEmpty())
                return;

            // Opens the system handler for a mailto URI with the e-mail as the recipient.
            await Launcher.OpenAsync($"mailto:{Email}");
        }

        private async Task OnPhotoExecute()
        {
            if (Image.IsNullOrEmpty())
                return;

            // The gallery gets a one-element URL array, so it shows only this photo, titled with
            // the person's name.
            await NavigateTo<ContactPhotoViewModel, PhotoDetailsNavigationArgs>(new PhotoDetailsNavigationArgs(title: Name, urls: new[] { Image }));
        }

        private async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // When offline, the person is not requested, and the page stays empty after the
                // alert.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var loaded = await contactsManager.GetContactAsync(personId);
                // A missing person leaves the field null, so every property keeps returning null.
                if (loaded == null)
                {
                    await Dialog.AlertWithDelayAsync(AppResources.UnfortunatelyNotFound);
                    return;
                }

                person = loaded;
                // Runs on the main thread because the bindings update the UI. One call covers all
                // the pass-through properties, which have no setters to raise changes themselves.
                InvokeOnMainThread(() => RaiseAllPropertiesChanged());
            });

            // Also reached after the offline and not-found returns, since those only leave the
            // lambda.
            Loading = false;
        }
        #endregion
    }
}
