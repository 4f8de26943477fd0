using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// The new client form opened from the client list, inside the cabinet tab; the fields and
    /// the send button are bound in the layout.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    public class AddClientFragment : BaseFragmentTitled<AddClientViewModel>
    {
        public AddClientFragment() : base(Resource.Layout.fragment_add_client)
        {
        }
    }
}
