/*
 * Holds an immutable title and value pair shared by concrete reservation types.
 */
namespace DorraVex.Core.ViewModels.Cabinet.Reservations.Data
{
    public abstract class ReservationTypeBase
    {
        public string Title { get; }
        public string Value { get; }

        public ReservationTypeBase(string title, string value)
        {
            Title = title;
            Value = value;
        }
    }
}
