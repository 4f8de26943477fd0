/*
 * Loads the contact groups on Initialize and turns each into a group view model. Each group passes
 * OnPersonSelected down to its person items, so a tap on any person comes back here and opens the
 * person's page with the id and name. The hotline, showrooms and black list commands are built
 * lazily and need no loaded data.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Contacts;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Contacts
{
    /// <summary>
    /// The company's contacts in titled groups; a tap on a person opens the person's page. From
    /// here the agent also calls the hotline and opens the showrooms and the black list of agents.
    /// </summary>
    public class ContactsViewModel : BasePageModel
    {
        private readonly IContactsManager contactsManager;

        public ContactsViewModel(IContactsManager contactsManager)
        {
            this.contactsManager = contactsManager;
        }

        #region Properties
        public override string Title => AppStrings.ContactsTitle;

        private MvxObservableCollection<ContactGroupViewModel> groups;
        public MvxObservableCollection<ContactGroupViewModel> Groups
        {
            get => groups;
            set => SetProperty(ref groups, value);
        }

        private IMvxCommand callToHotlineCommand;
        public IMvxCommand CallToHotlineCommand => callToHotlineCommand ??=
            new MvxCommand(OnCallToHotlineExecute);

        private IMvxCommand showroomsCommand;
        public IMvxCommand ShowroomsCommand => showroomsCommand ??=
            new MvxAsyncCommand(NavigateTo<ShowroomsViewModel>);

        private IMvxCommand blackAgentListCommand;
        public IMvxCommand BlackAgentListCommand => blackAgentListCommand ??=
            new MvxAsyncCommand(NavigateTo<BlackAgentListViewModel>);
        #endregion

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        /// <summary>
        /// The same hotline as the side menu's; a failure to open the dialer is swallowed.
        /// </summary>
        private void OnCallToHotlineExecute()
        {
            try
            {
                PhoneDialer.Open("+70000000000");
            }
            catch
            {
            }
        }

        private Task OnPersonSelected(ContactItemViewModel person)
        {
            // The contact page gets only the id, plus the name as its title. It fetches the person
            // itself, so nothing loaded here is reused.
            return NavigateTo<ContactViewModel, IdTitleNavigationArgs>(new IdTitleNavigationArgs
            {
                Id = person.Id,
                Title = person.Name
            });
        }

        private async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // When offline, Groups stays null and nothing retries, because LoadData runs only
                // from Initialize.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var contacts = await contactsManager.GetContactsAsync();

                // The Select is deferred. The group view models are created when the collection
                // constructor enumerates them, inside the main-thread action.
                var items = contacts.Select(contact => new ContactGroupViewModel(contact, OnPersonSelected));
                // Groups is replaced whole, which raises one change notification rather than one
                // per added group.
                InvokeOnMainThread(() => Groups = new MvxObservableCollection<ContactGroupViewModel>(items));
            });

            // Also reset after the offline return, since that return leaves only the lambda.
            Loading = false;
        }
    }
}
