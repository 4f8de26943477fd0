/*
 * Wraps a mortgage type as a selectable list item, keeping its id beside the name and selection
 * state passed to the base item.
 */
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.MortgageSelection.MortgageType
{
    public class MortgageTypeItemViewModel : SelectableFeedItemViewModel
    {
        public string MortgageTypeId { get; }
        
        public MortgageTypeItemViewModel(string mortgageTypeId, string mortgageTypeName, bool isSelected = false) : base(mortgageTypeName, isSelected)
        {
            MortgageTypeId = mortgageTypeId;
        }
    }
}
