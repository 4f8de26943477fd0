using Android.OS;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Core.ViewModels.Cabinet.Clients;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// The client list opened from the cabinet, inside the cabinet tab. The search, the list and
    /// the add and archive buttons are bound in the layout; the rows are ClientsViewHolder's.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    public class ClientsFragment : BaseFragmentTitled<ClientsViewModel>
    {
        private MvxRecyclerView _recyclerView;

        public ClientsFragment() : base(Resource.Layout.fragment_clients)
        {
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.clients_recycler_view);
            _recyclerView.Adapter = new RecycleViewBindableAdapter(BindingContext);
            _recyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<ClientsListItemViewModel, ClientsViewHolder>(Resource.Layout.item_client);
        }
    }
}
