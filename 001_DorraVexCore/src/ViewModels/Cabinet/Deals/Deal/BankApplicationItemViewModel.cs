namespace DorraVex.Core.ViewModels.Cabinet.Deals.Deal
{
    using DorraVex.Core.Extensions;

    /// <summary>
    /// Read-only row for one bank application, with the cost formatted once in the constructor.
    /// </summary>
    public class BankApplicationItemViewModel
    {
        public BankApplicationItemViewModel(string name, string description, double? cost, string status, string statusColor)
        {
            Name = name;
            Description = description;
            // A null cost is shown as "-". Any other cost is the extension's formatted value
            // followed by a space and the ruble sign.
            Cost = cost.HasValue ? $"{cost.Value.ToFullCostString()} ₽" : "-";
            Status = status;
            StatusColor = statusColor;
        }

        public string Name { get; }

        public string Description { get; }

        public string Cost { get; }

        public string Status { get; }

        public string StatusColor { get; }
    }
}
