/*
 * Shows one developer special offer as a recycler list with a header. The header binds the offer
 * image, title and HTML description to the view model. The list rows are life complex items drawn
 * by the life block view holder. All wiring happens once the view exists, in DoOnViewCreated.
 */
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Controls;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Activities.Developers
{

	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.content_frame, true,
		fragmentHostViewType: typeof(SideMenuFragment))]
	public class DeveloperSpecialOfferFragment : BaseFragmentTitled<DeveloperSpecialOfferViewModel>
	{
		/// <summary>
		/// Set in DoOnViewCreated, and only valid after the view has been created.
		/// </summary>
		private MvxRecyclerView _recyclerView;

		public DeveloperSpecialOfferFragment() : base(Resource.Layout.developer_page_recycler_layout)
		{
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);
			_recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recycler_view);
			
			// The adapter inflates the special offer header layout and calls TuneHeaderView with
			// its view holder so the header can be bound.
			_recyclerView.Adapter = new HeaderFooterAdapter(BindingContext, ViewModel, Resource.Layout.developer_special_offer_header_layout, -1, true)
			{
				TuneHeaderView = viewHolder =>
				{
					var itemView = viewHolder.ItemView;
					var image = itemView.FindViewById<GlideImageView>(Resource.Id.object_image_view);
					var titleTextView = itemView.FindViewById<TextView>(Resource.Id.title_text_view);
					var descriptionTextView = itemView.FindViewById<TextView>(Resource.Id.description_text_view);
				
					// Binds against the view holder's binding context, with the offer view model
					// as the source for the header fields.
					var bindingSet = viewHolder.CreateBindingSet<IMvxBindingContextOwner, DeveloperSpecialOfferViewModel>();
					bindingSet.Bind(image)
						.For(v => v.ImageUrl)
						.To(vm => vm.Image);
					bindingSet.Bind(titleTextView)
						.For(v => v.Text)
						.To(vm => vm.OfferTitle);
					// The description arrives as HTML, and the FromHtml converter turns it into
					// formatted text for TextFormatted.
					bindingSet.Bind(descriptionTextView)
						.For(v => v.TextFormatted)
						.To(vm => vm.Description)
						.WithConversion("FromHtml");
					// LinkMovementMethod makes links inside the converted HTML clickable; without
					// it they show as text only.
					descriptionTextView.MovementMethod = LinkMovementMethod.Instance;
					// None of the three header bindings take effect until Apply runs.
					bindingSet.Apply();
				}
			};

			// Rows whose view model is a LifeComplexItemViewModel are inflated from the life block
			// layout and held by LifeBlockItemViewHolder.
			_recyclerView.ItemTemplateSelector = new TemplateSelector()
				.AddElement<LifeComplexItemViewModel, LifeBlockItemViewHolder>(Resource.Layout.life_block_item_layout);
		}
	}
}
