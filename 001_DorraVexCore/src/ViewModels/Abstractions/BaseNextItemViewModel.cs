/*
 * Base for item view models exposing a title that only subclasses set.
 */
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class BaseNextItemViewModel
    {
        public string Title { get; protected set; }
    }
}
