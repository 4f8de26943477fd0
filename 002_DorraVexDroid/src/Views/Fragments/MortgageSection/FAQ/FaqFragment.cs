/*
 * Lists the mortgage FAQ entries in a pageable recycler whose rows bind through the fragment's
 * binding context. Each FAQItemViewModel is drawn by FAQItemViewHolder using the cell_faq layout.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;

using MvvmCross.Platforms.Android.Presenters.Attributes;

using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.MortgageSection.FAQ;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders.FAQ;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.MortgageSection.FAQ
{
	/// <summary>
	/// Shown in the mortgage container of the main screen, with MortgageMainFragment as host, and
	/// added to the back stack.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_mortgage_container, true, typeof(MortgageMainFragment))]
	[Register(nameof(FaqFragment))]
	public class FaqFragment : BaseFragmentTitled<FAQViewModel>
	{
		private CustomPageableRecyclerView _recyclerView;

		public FaqFragment()
			: base(Resource.Layout.fragment_faq)
		{ }

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);
			_recyclerView = view.FindViewById<CustomPageableRecyclerView>(Resource.Id.recyclerView);
			// The adapter uses the fragment's BindingContext, so rows bind against the same data
			// context as the fragment.
			_recyclerView.Adapter = new RecycleViewBindableAdapter(BindingContext);
			_recyclerView.ItemTemplateSelector = new TemplateSelector().AddElement<FAQItemViewModel, FAQItemViewHolder>(Resource.Layout.cell_faq);
		}
	}
}
