using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Object
{
    /// <summary>
    /// Client archive tab of the clients without a deal; it shares the layout of the other tab.
    /// </summary>
    public class ArhciveClientTransactionFalseFragment : BaseFragment<ArchiveClientTransactionFalse>
    {
        public ArhciveClientTransactionFalseFragment() : base(Resource.Layout.fragment_archive_client_transaction)
        {
        }
    }
}
