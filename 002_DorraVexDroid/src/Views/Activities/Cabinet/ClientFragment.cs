using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// One client's card, opened from the client archive or a transaction inside the cabinet tab;
    /// the fields, saving and deleting are bound in the layout.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    public class ClientFragment : BaseFragmentTitled<ClientViewModel>
    {
        public ClientFragment() : base(Resource.Layout.fragment_client)
        {
        }
    }
}
