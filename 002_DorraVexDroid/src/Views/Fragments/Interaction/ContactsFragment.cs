/*
 * Shows the contacts screen. When the view is created, it finds the hotline button, labels it from
 * AppStrings and copies the view model's title into the activity's support action bar. DoBind then
 * wires the button's click to CallToHotlineCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.Button;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Contacts;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Interaction
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [Register("ContactsFragment")]
    public class ContactsFragment : BaseFragmentTitled<ContactsViewModel>
	{
        /// <summary>
        /// Assigned in DoOnViewCreated and read by DoBind, so binding needs the view to have been
        /// created first.
        /// </summary>
        private AppCompatButton callButton;

        public ContactsFragment() : base(Resource.Layout.fragment_contacts)
		{
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			callButton = view.FindViewById<AppCompatButton>(Resource.Id.fragment_contacts_call_hotline);
			callButton.Text = Core.Resources.AppStrings.CallToHotline;
			SetupToolbarTitle();	
		}

		protected override void DoBind()
        {
            base.DoBind();
			var set = this.CreateBindingSet<ContactsFragment, ContactsViewModel>();

			set.Bind(callButton).For(v => v.BindClick()).To(vm => vm.CallToHotlineCommand);

			set.Apply();
        }

		private void SetupToolbarTitle()
		{
			if (Activity is AppCompatActivity activity)
			{
				// The tuple pattern only destructures. The title is written when the host is an
				// AppCompatActivity whose SupportActionBar is not null, even if ViewModel.Title
				// itself is null.
				if ((activity.SupportActionBar, ViewModel.Title) is (var bar, var title) && bar != null)
				{
					bar.Title = title;
				}
			}
		}

	}
}
