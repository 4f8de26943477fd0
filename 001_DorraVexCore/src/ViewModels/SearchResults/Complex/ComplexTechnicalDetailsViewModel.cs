/*
 * Defines a feed view model typed to the technical-details items. Its constructor does nothing
 * extra.
 */
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexTechnicalDetailsViewModel
        : FeedViewModel<ComplexTechnicalDetailsItemViewModel>
    {
        #region ObjectDescriptionViewModel

        public ComplexTechnicalDetailsViewModel()
        {

        }

        #endregion
    }
}
