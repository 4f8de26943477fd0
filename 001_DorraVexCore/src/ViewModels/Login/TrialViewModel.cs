/*
 * Form state for a trial-access request. It holds city, name, phone and e-mail fields, and each
 * field raises a change notification through SetProperty. The constructor binds SendDataCommand to
 * SendData, which sends the entered data.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Login
{
    public partial class TrialViewModel : BasePageModel
    {
        string _city;
        public string City
        {
            get { return _city; }
            set { SetProperty(ref _city, value); }
        }

        string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        string _phone;
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }

        string _email;
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        public IMvxAsyncCommand SendDataCommand { get; }

        public TrialViewModel()
        {
            // The command wraps SendData as an async command, so the view can bind to it.
            SendDataCommand = new MvxAsyncCommand(SendData);
        }
    }
}
