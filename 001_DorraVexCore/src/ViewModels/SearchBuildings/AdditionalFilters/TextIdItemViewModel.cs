using MvvmCross.Commands;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters
{
    /// <summary>
    /// An option of an additional filter by its server id and name. Shown as a chip, its delete
    /// command passes the item to the owner's removal command, if one was given.
    /// </summary>
    public class TextIdItemViewModel : SingleTextItemViewModel
    {
        public TextIdItemViewModel(string id, string name, IMvxCommand<TextIdItemViewModel> deleteCommand = null)
            : base(name)
        {
            Id = id;
            DeleteCommand = new MvxCommand(() => deleteCommand?.Execute(this));
        }

        public string Id { get; }
    }
}
