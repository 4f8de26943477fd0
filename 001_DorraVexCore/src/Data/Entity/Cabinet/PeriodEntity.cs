namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// A preset period of the deals filter: the name the server knows it by ("week", "month",
    /// "all" …) and its title.
    /// </summary>
    public class PeriodEntity
    {
        public PeriodEntity(string apiString, string title)
        {
            ApiString = apiString;
            Title = title;
        }

        public string ApiString { get; }
        public string Title { get; }
    }
}
