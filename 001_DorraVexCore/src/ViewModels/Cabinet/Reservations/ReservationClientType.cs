/*
 * Two reservation client kinds, New and Exsist; New is the default value.
 */
namespace DorraVex.Core.ViewModels.Cabinet.Reservations
{
    public enum ReservationClientType
    {
        New,
        Exsist
    }
}
