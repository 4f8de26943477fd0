/*
 * Although named as an activity, this type is a fragment. It shows ContactViewModel with the
 * fragment_contact layout inside the side-menu host's global content frame and is added to the
 * back stack.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Contacts;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Activities.Interaction
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    public class ContactActivity : BaseFragmentTitled<ContactViewModel>
    {
        public ContactActivity() : base(Resource.Layout.fragment_contact)
        {
        }
    }
}
