/*
 * Holds a mortgage filter chip's title and a delete command. The command calls the callback given
 * at construction, and a null callback is skipped.
 */
using System;
using MvvmCross.Commands;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class MortgageFilterItemViewModel : SimpleViewModel
    {
        public string Title { get; }
        public IMvxCommand DeleteCommand { get; }

        public MortgageFilterItemViewModel(string title, Action removeTapped)
        {
            Title = title;

            DeleteCommand = new MvxCommand(() => { removeTapped?.Invoke(); });
        }
    }
}
