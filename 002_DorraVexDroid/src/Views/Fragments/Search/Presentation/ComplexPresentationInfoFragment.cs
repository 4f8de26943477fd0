/*
 * Shows complex presentation details for MainViewModel in the content frame of any of five hosts.
 * It overrides the title setter so that the toolbar only takes a title when the view model has no
 * subtitle. It also gives three text input fields an end icon that empties the field.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using DorraVex.Droid.Platform.Listeners;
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
public class ComplexPresentationInfoFragment : BaseFragmentTitled<ComplexPresentationInfoViewModel>
{
    /// <summary>
    /// The value is dropped when Toolbar is null or ViewModel.Subtitle has text. For example, a
    /// Subtitle of "" lets the title through, while a Subtitle of "A" keeps the old toolbar title.
    /// </summary>
    public override string Title
    {
        set
        {
            if (Toolbar != null && ViewModel.Subtitle.IsNullOrEmpty())
            {
                Toolbar.Title = value;
            }
        }
    }

    public ComplexPresentationInfoFragment() : base(Resource.Layout.fragment_presentation_complex_info)
    {
    }

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        // Replaces the end icon click of the given layout with one that sets its EditText text to
        // empty. The listener takes an asynchronous delegate, so this synchronous work returns a
        // completed task.
        void SetClearTextOnEndIconClickListener(TextInputLayout textInputLayout)
        {
            var onEndIconClick = new ViewOnClickListener(_ =>
            {
                textInputLayout.EditText.Text = string.Empty;

                return Task.CompletedTask;
            });
            textInputLayout.SetEndIconOnClickListener(onEndIconClick);
        }

        base.DoOnViewCreated(view, savedInstanceState);

        // Applied after the base setup, to the floor, floors and height input layouts.
        SetClearTextOnEndIconClickListener(view.FindViewById<TextInputLayout>(Resource.Id.floorValueLayout));
        SetClearTextOnEndIconClickListener(view.FindViewById<TextInputLayout>(Resource.Id.floorsValueLayout));
        SetClearTextOnEndIconClickListener(view.FindViewById<TextInputLayout>(Resource.Id.heightValueLayout));
    }
}
