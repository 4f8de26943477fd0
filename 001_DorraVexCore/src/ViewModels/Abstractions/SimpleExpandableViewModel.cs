/*
 * Base for view models with a bindable expanded flag. ExpandCommand is created once on first
 * access, then reused, and each execution flips IsExpand with change notification.
 */
using MvvmCross.Commands;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class SimpleExpandableViewModel : SimpleViewModel
    {
        bool _isExpand;
        IMvxCommand _expandCommand;

        public bool IsExpand
        {
            get => _isExpand;
            set => SetProperty(ref _isExpand, value);
        }

        public IMvxCommand ExpandCommand =>
            _expandCommand ?? (_expandCommand = new MvxCommand(ExpandExecute));

        private void ExpandExecute()
        {
            IsExpand = !IsExpand;
        }
    }
}
