/*
 * Shows the section list of a PDF presentation for MainViewModel, in the content frame of
 * whichever host presents it: basket, Home, side menu, cabinet or mortgage. The class only chooses
 * the layout; any behaviour beyond that comes from BaseFragmentTitled.
 */
using Android.OS;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Search.Presentation;

[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.basket_content_frame,
    true,
    fragmentHostViewType: typeof(Activities.Cabinet.BasketFragment))]
[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(HomeFragment))]
[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(SideMenuFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.cabinet_content_frame,
    true,
    fragmentHostViewType: typeof(Interaction.CabinetFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.mortgage_content_frame,
    true,
    fragmentHostViewType: typeof(MortgageSection.MortgageMainFragment))]
public class PdfPresentationSectionListFragment : BaseFragmentTitled<PdfPresentationSectionListViewModel>
{
    /// <summary>
    /// Only supplies the fragment_presentation_pdf_section_list layout resource to the base class.
    /// </summary>
    public PdfPresentationSectionListFragment() : base(Resource.Layout.fragment_presentation_pdf_section_list)
    {
    }
}
