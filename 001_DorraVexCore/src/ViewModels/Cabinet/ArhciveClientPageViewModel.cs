/*
 * Defines ArhciveClientPageType, where Unknown is the default value, and a selectable page
 * contract that loads content from a list of ClientItemViewModel.
 */
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public enum ArhciveClientPageType
    {
        Unknown,
        TrasnactionTrue,
        TrasnactionFalse
    }

    public interface IArhciveClientPageViewModel
    {
        ArhciveClientPageType Type { get; }
        bool Selected { get; set; }
        void LoadContentIfNeeded(List<ClientItemViewModel> items);
    }
}
