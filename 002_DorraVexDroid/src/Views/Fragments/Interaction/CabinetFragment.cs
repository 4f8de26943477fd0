/*
 * Shows the cabinet main screen as a tab page in the view pager of the activity that hosts
 * MainViewModel. After the base creates the view, DoOnViewCreated looks up the logo frame and the
 * transactions button and sets the action bar title. DoBind then binds both views to
 * CabinetMainViewModel, so the two fields must be filled before binding runs.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Droid.Converters;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Interaction
{
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.viewpager,
        ActivityHostViewModelType = typeof(MainViewModel),
        Title = nameof(CabinetFragment))]
    [Register(nameof(CabinetFragment))]
    public class CabinetFragment : BaseFragmentTitled<CabinetMainViewModel>
    {
        #region Fields

        private FrameLayout _logoView;
        private Button _transactionsButton;

        #endregion

        #region Constructor

        public CabinetFragment() : base(Resource.Layout.fragment_cabinet_main)
        {
            // Marks the fragment as a tab. It is set in the constructor so the value is in place
            // before any of the base class's lifecycle methods run.
            IsTab = true;
        }

        #endregion

        #region Private Methods

        private void SetupToolbarTitle()
        {
            // The title is written only when the host is an AppCompatActivity with a non-null
            // SupportActionBar; any other host leaves the title unchanged. It is read once at view
            // creation, so later changes to ViewModel.Title do not reach the action bar through
            // this method.
            if (Activity is AppCompatActivity { SupportActionBar: { } } appCompatActivity)
            {
                appCompatActivity.SupportActionBar.Title = ViewModel.Title;
            }
        }

        #endregion

        #region Protected Methods

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _logoView = view.FindViewById<FrameLayout>(Resource.Id.logoView);
            _transactionsButton = view.FindViewById<Button>(Resource.Id.cabinet_transactions_button);

            SetupToolbarTitle();
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<CabinetFragment, CabinetMainViewModel>();

            // The logo frame's visibility follows the AgencyLogo string through
            // StringToVisibilityConverter.
            set.Bind(_logoView)
                .For(x => x.Visibility)
                .To(vm => vm.AgencyLogo)
                .WithConversion(StringToVisibilityConverter.Instance);

            // The transactions have no command of their own: the menu's SelectionChangedCommand
            // opens them, with the item type as a typed parameter, which a layout would pass as a
            // string. The other menu buttons and texts are bound in the layout.
            set.Bind(_transactionsButton)
                .For(v => v.BindClick())
                .To(vm => vm.SelectionChangedCommand)
                .CommandParameter(CabinetItemType.Transactions);

            set.Apply();
        }

        #endregion

        #region Public Methods

        public override void OnResume()
        {
            base.OnResume();
        }

        #endregion
    }
}
