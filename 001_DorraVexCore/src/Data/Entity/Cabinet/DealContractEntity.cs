namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// A deal's contract as text ready to show: amounts with " ₽", the percent with "%", flags as
    /// "Да"/"Нет"; a value the server did not send stays null.
    /// </summary>
    public class DealContractEntity
    {
        public string Number { get; set; }
        public string Type { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string Amount { get; set; }
        public string PrepaidDate { get; set; }
        public string PrepaidAmount { get; set; }
        public string ActAmount { get; set; }
        public string ActDate { get; set; }
        public string Percent { get; set; }
        public string Developer { get; set; }
        public string IsMilitaryMortgage { get; set; }
        public string UsingSubsidy { get; set; }
    }
}
