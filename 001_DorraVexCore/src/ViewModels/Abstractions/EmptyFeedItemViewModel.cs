/*
 * A complex search-result item type that adds no members to its base.
 */
using DorraVex.Core.ViewModels.SearchResults.Complex;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public class EmptyFeedItemViewModel: ComplexItemViewModel
    {
    }
}
