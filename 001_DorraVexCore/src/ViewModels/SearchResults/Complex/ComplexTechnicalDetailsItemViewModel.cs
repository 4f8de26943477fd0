/*
 * Defines a feed item with no data or behaviour of its own.
 */
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexTechnicalDetailsItemViewModel : FeedItemViewModel
    {
        public ComplexTechnicalDetailsItemViewModel()
        {
        }
    }
}
