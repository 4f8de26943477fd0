/*
 * Base for selectable items: subclasses set Title, and IsSelected notifies bindings only when its
 * value actually changes.
 */
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class BaseSelectableItemViewModel : MvxViewModel
    {
        private bool isSelected;

        public string Title { get; protected set; }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }
    }
}
