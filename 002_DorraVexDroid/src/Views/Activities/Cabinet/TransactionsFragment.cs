using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// The transaction history opened from the cabinet; the list is bound in the layout, and a row
    /// opens its client.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    public class TransactionsFragment : BaseFragmentTitled<TransactionsViewModel>
    {
        public TransactionsFragment() : base(Resource.Layout.fragment_transactions)
        {
        }
    }
}
