/*
 * Gives a list page one command that expands or collapses every item at once, with a single flag
 * driving both the next action and the button label. The command is created on first access and
 * does nothing while the page is loading.
 */
using System;
using System.Windows.Input;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class BaseExpandableListModel : BasePageModel
    {
        public string ExpandButtonTitle => _allExpanded ? "Свернуть" : "Развернуть";
        public MvxObservableCollection<IExpandableListItem> Items { get; protected set; }
        /// <summary>
        /// Set only by OnExpand; both the button title and the direction of the next toggle read
        /// it.
        /// </summary>
        protected bool _allExpanded;
        protected int _expadedItems;

        private ICommand _expandAllCommand;

        protected virtual void OnExpand()
        {
            if (Loading)
                return;

            if (!_allExpanded)
            {
                _allExpanded = true;
                for (int index = 0; index < Items.Count(); index++)
                    Items[index].Expand();
            }
            else
            {
                _allExpanded = false;
                for (int index = 0; index < Items.Count(); index++)
                {
                    Items[index].Hide();
                }
            }

            RaisePropertyChanged(() => ExpandButtonTitle);
        }

        public ICommand ExpandAllCommand => _expandAllCommand ?? (_expandAllCommand = new MvxCommand(OnExpand));
    }
}
