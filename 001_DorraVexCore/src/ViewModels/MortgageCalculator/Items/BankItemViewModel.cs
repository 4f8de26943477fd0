using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.MortgageCalculator.Items
{
    /// <summary>
    /// List row for one bank; the base class holds the bank name as Text and the selection state.
    /// Logo is the image URL shown beside the name.
    /// </summary>
    public class BankItemViewModel : SelectableFeedItemViewModel
    {
        public int BankId { get; }

        public string Logo { get; }

        public BankItemViewModel(int bankId, string logo, string bankName, bool isSelected = false) : base(bankName, isSelected)
        {
            BankId = bankId;
            Logo = logo;
        }
    }
}
