/*
 * Extends the MvvmCross view model contract with a settable query string and commands to search
 * and clear it.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public interface ISearchViewModel : IMvxViewModel
    {
        string QueryString { get; set; }
        IMvxCommand SearchCommand { get; }
        IMvxCommand CleanQueryCommand { get; }
    }
}
