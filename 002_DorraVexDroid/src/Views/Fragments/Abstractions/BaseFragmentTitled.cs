using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DorraVex.Droid.Views.Fragments.Abstractions
{
    /// <summary>
    /// Fragment with a toolbar that shows the view model's Title and, when HasSubtitleTextView is
    /// set, its Subtitle. A screen pushed into a host gets a back arrow that runs CloseCommand; a
    /// tab page (IsTab) has none.
    /// </summary>
    public abstract class BaseFragmentTitled<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : BasePageModel
    {
        private string _title;
        private TextView _subtitleTextView;

        protected BaseFragmentTitled(int resourceId) : base(resourceId)
        {
        }

        /// <summary>
        /// The layout's toolbar (id toolbar); null when the layout has none.
        /// </summary>
        protected Toolbar Toolbar { get; private set; }

        /// <summary>
        /// Set in the constructor of a page shown in the main activity's pager.
        /// </summary>
        protected bool IsTab { get; set; }

        /// <summary>
        /// Set in the constructor when the layout has a toolbar_subtitle text view for Subtitle.
        /// </summary>
        protected bool HasSubtitleTextView { get; set; }

        /// <summary>
        /// Binding target for the view model's Title.
        /// </summary>
        public virtual string Title
        {
            get => _title;
            set
            {
                _title = value;

                if (Toolbar != null)
                {
                    Toolbar.Title = value;
                }
            }
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            Toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);

            if (HasSubtitleTextView)
            {
                _subtitleTextView = view.FindViewById<TextView>(Resource.Id.toolbar_subtitle);
            }

            // The pages of a pager are all created at once, so a tab takes the action bar only
            // while it is the page shown; SetMenuVisibility hands it over on each page change.
            if (!IsTab || IsMenuVisible)
            {
                SetupActionBar();
            }
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<BaseFragmentTitled<TViewModel>, TViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);

            if (_subtitleTextView != null)
            {
                set.Bind(_subtitleTextView).For(v => v.Text).To(vm => vm.Subtitle);
            }

            set.Apply();
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (menuVisible && IsTab && Toolbar != null)
            {
                SetupActionBar();
            }
        }

        /// <summary>
        /// Makes this fragment's toolbar the activity's action bar, so the options menu of the
        /// fragment shown is inflated into it.
        /// </summary>
        private void SetupActionBar()
        {
            if (Toolbar == null || !(Activity is AppCompatActivity activity))
            {
                return;
            }

            activity.SetSupportActionBar(Toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(!IsTab);
            activity.SupportActionBar.Title = _title;

            if (!IsTab)
            {
                // Set after SetSupportActionBar, which installs a navigation listener of its own.
                Toolbar.NavigationClick += OnNavigationClick;
            }
        }

        private void OnNavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            ViewModel?.CloseCommand.Execute();
        }
    }
}
