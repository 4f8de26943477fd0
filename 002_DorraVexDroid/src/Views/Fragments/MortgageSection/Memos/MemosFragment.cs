/*
 * Shows the mortgage memos as two switchable lists, sections and banks, each in its own recycler.
 * Both lists use MemoItemViewHolder rows with the cell_memo_common layout. Two buttons act as
 * tabs: SectionsSelected and BanksSelected each restyle both buttons and both icons. Each also
 * shows one recycler while hiding the other, so exactly one list is visible at a time. The
 * sections list is selected when the view is created.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;

using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.MortgageSection.Memos;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.MortgageSection.Memos
{
	/// <summary>
	/// Shown in the mortgage container, with MortgageMainFragment as host, and added to the back
	/// stack.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_mortgage_container, true, typeof(MortgageMainFragment))]
	public class MemosFragment : BaseFragmentTitled<MemosViewModel>
	{
		private View _sectionButton;
		private TextView _sectionText;
		private ImageView _sectionIcon;
		private View _bankButton;
		private TextView _bankText;
		private ImageView _bankIcon;
		private MvxRecyclerView _sectionsRecycler;
		private MvxRecyclerView _banksRecycler;

		public MemosFragment() : base(Resource.Layout.fragment_memos)
		{ }

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			_sectionButton = view.FindViewById(Resource.Id.sectionButton);
			_sectionText = view.FindViewById<TextView>(Resource.Id.sectionText);
			_sectionIcon = view.FindViewById<ImageView>(Resource.Id.sectionIcon);
			_bankButton = view.FindViewById(Resource.Id.bankButton);
			_bankText = view.FindViewById<TextView>(Resource.Id.bankText);
			_bankIcon = view.FindViewById<ImageView>(Resource.Id.bankIcon);
			_sectionsRecycler = view.FindViewById<MvxRecyclerView>(Resource.Id.sectionsRecycler);
			_banksRecycler = view.FindViewById<MvxRecyclerView>(Resource.Id.banksRecycler);
			// Each recycler gets its own adapter on the fragment's BindingContext but the same
			// template, since bank and section rows share one view holder that adapts itself to
			// the item's flags.
			_sectionsRecycler.Adapter = new RecycleViewBindableAdapter(BindingContext);
			_sectionsRecycler.ItemTemplateSelector = new TemplateSelector().AddElement<MemoItemViewModel, MemoItemViewHolder>(Resource.Layout.cell_memo_common);
			_banksRecycler.Adapter = new RecycleViewBindableAdapter(BindingContext);
			_banksRecycler.ItemTemplateSelector = new TemplateSelector().AddElement<MemoItemViewModel, MemoItemViewHolder>(Resource.Layout.cell_memo_common);

			// The handlers are attached before the initial call below. Corners are rounded to 8
			// dp, converted to pixels for the current screen density.
			_sectionButton.Click += SectionsSelected;
			_bankButton.Click += BanksSelected;
			_sectionButton.SetRoundedCorners(Context.DpToPx(8));
			view.FindViewById(Resource.Id.frameSections).SetRoundedCorners(Context.DpToPx(8));
			_bankButton.SetRoundedCorners(Context.DpToPx(8));
			// Called directly with null arguments, which the handler never reads, so the screen
			// starts on the sections tab.
			SectionsSelected(null, null);
		}

		private void BanksSelected(object sender, System.EventArgs e)
		{
			// The inactive tab gets the unselected color and a transparent background; the active
			// tab gets the white color resource and a white background.
			_sectionText.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(Resources, Resource.Color.unselected, null)));
			_sectionButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

			_bankText.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(Resources, Resource.Color.white, null)));
			_bankButton.SetBackgroundColor(Android.Graphics.Color.White);

			_sectionIcon.SetImageResource(Resource.Drawable.mortgage_memos_section_inactive);
			_bankIcon.SetImageResource(Resource.Drawable.mortgage_memos_bank_active);

			// Gone rather than Invisible, so the hidden list takes no layout space.
			_sectionsRecycler.Visibility = ViewStates.Gone;
			_banksRecycler.Visibility = ViewStates.Visible;
		}

		private void SectionsSelected(object sender, System.EventArgs e)
		{
			_sectionText.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(Resources, Resource.Color.white, null)));
			_sectionButton.SetBackgroundColor(Android.Graphics.Color.White);

			_bankText.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(Resources, Resource.Color.unselected, null)));
			_bankButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

			_sectionIcon.SetImageResource(Resource.Drawable.mortgage_memos_section_active);
			_bankIcon.SetImageResource(Resource.Drawable.mortgage_memos_bank_inactive);

			_sectionsRecycler.Visibility = ViewStates.Visible;
			_banksRecycler.Visibility = ViewStates.Gone;
		}
	}
}
