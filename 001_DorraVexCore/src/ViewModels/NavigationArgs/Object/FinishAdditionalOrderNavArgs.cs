namespace DorraVex.Core.ViewModels.NavigationArgs.Object
{
    /// <summary>
    /// The flat whose additional finish order is shown, with its building and object for the
    /// finish photos. BuildingId stays a string as the flat details give it.
    /// </summary>
    public class FinishAdditionalOrderNavArgs
    {
        public int FlatId { get; set; }

        public string BuildingId { get; set; }

        public int ObjectId { get; set; }
    }
}
