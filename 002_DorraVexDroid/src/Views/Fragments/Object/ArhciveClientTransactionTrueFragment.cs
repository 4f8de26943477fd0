using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Object
{
    /// <summary>
    /// Client archive tab of the clients with a deal; ArchiveClientActivity creates it and sets
    /// its view model. The client list is bound in the layout.
    /// </summary>
    public class ArhciveClientTransactionTrueFragment : BaseFragment<ArchiveClientTransactionTrue>
    {
        public ArhciveClientTransactionTrueFragment() : base(Resource.Layout.fragment_archive_client_transaction)
        {
        }
    }
}
