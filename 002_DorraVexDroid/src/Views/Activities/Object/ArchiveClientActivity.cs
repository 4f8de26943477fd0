/*
 * Tabbed fragment in the cabinet frame for ArchiveClientViewModel. FragmentCreator maps each page
 * view model to one of two transaction fragments according to the page's Type.
 */
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Object;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Activities.Object
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    public class ArchiveClientActivity : BaseTabsFragment<ArchiveClientViewModel>
    {
        public ArchiveClientActivity() : base(Resource.Layout.fragment_content_cl)
        {
        }

        /// <summary>
        /// Reads Type through IArhciveClientPageViewModel and ignores position. Any Type other than
        /// the two listed cases falls through to the TrasnactionTrue fragment.
        /// </summary>
        protected override Fragment FragmentCreator(int position, IMvxViewModel vm)
        {
            switch ((vm as IArhciveClientPageViewModel).Type)
            {
                case ArhciveClientPageType.TrasnactionTrue:
                    return new ArhciveClientTransactionTrueFragment();
                case ArhciveClientPageType.TrasnactionFalse:
                    return new ArhciveClientTransactionFalseFragment();
            }

            return new ArhciveClientTransactionTrueFragment();
        }
    }
}
