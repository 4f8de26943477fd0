/*
 * Downloads a PDF presentation into the app cache and shows it in a PDFView, for MainViewModel in
 * the content frame of any of five hosts. DoOnViewCreated finds the PDF view and the progress bar,
 * and DoBind binds LongPresentationUrl to PresentationUrl. That setter runs the download and the
 * display asynchronously. The toolbar takes a title only when there is no subtitle.
 */
using System.IO;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PDFViewAndroid;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using DorraVex.Droid.Views.Fragments.Abstractions;
using Xamarin.Essentials;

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
public class PdfPresentationFragment : BaseFragmentTitled<PdfPresentationViewModel>
{
    #region Constants

    /// <summary>
    /// The name is fixed, so every URL is written to the same cache path.
    /// </summary>
    private const string PdfFileName = "localpdfpresentation.pdf";

    #endregion

    #region Fields

    private PDFView _pdfView;

    private ProgressBar _progressBar;

    private string _localPdfPath;

    #endregion

    #region Properties

    /// <summary>
    /// The title is kept off the toolbar while Toolbar is null or Subtitle has text.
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

    public string PresentationUrl
    {
        set
        {
            // A null or empty URL starts no download and leaves the progress bar showing.
            if (value.IsNullOrEmpty())
            {
                return;
            }

            _localPdfPath = Path.Combine(FileSystem.CacheDirectory, PdfFileName);
            // The work runs inside ExceptionInterceptor.Intercept. If the download throws, the
            // file is not shown and the progress bar stays visible.
            ExceptionInterceptor.Intercept(async () =>
            {
                var searchObjectsManager = Mvx.IoCProvider.Resolve<ISearchObjectsManager>();
                await searchObjectsManager.DownloadPresentation(_localPdfPath, value);
                // Reached only after the download completes, so the file at _localPdfPath is read
                // after it has been written.
                _pdfView.FromFile(_localPdfPath).Show();
                _progressBar.Visibility = ViewStates.Gone;
            });
        }
    }

    #endregion


    #region Constructos

    public PdfPresentationFragment() : base(Resource.Layout.fragment_presentation_pdf)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);

        _pdfView = view.FindViewById<PDFView>(
            Resource.Id.pdfView);

        _progressBar = view.FindViewById<ProgressBar>(
            Resource.Id.progressBar);
    }

    protected override void DoBind()
    {
        base.DoBind();

        using var set = CreateBindingSet();
        // The source is LongPresentationUrl; disposing the set applies the binding.
        set.Bind().For(nameof(PresentationUrl)).To(vm => vm.LongPresentationUrl);
    }

    #endregion
}
