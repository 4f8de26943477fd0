using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.QuickTour
{
    /// <summary>
    /// One page of the first-launch tour: a title and a description under the page's picture.
    /// </summary>
    public abstract class QuickTourItemViewModel : BasePageModel
    {
        public abstract string Description { get; }
    }
}
