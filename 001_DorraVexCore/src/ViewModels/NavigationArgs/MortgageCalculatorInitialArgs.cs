namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Opens the calculator with the estate price already filled in, e.g. a flat's total cost. A
    /// Sum of 0 or less leaves the price empty.
    /// </summary>
    public class MortgageCalculatorInitialArgs
    {
        public MortgageCalculatorInitialArgs(int sum)
        {
            Sum = sum;
        }

        public int Sum { get; }
    }
}
