/*
 * Status values. None is last at 10, so an unset zero value reads as Active, not None.
 */
namespace DorraVex.Core.Data.Enums
{
    public enum StatusType
    {
        Active,
        Packet,
        Pereustupka,
        Aktsiya,
        UstupkaInvestora,
        UstupkaUrlitsa,
        Tochka,
        Bron,
        Prodana,
        Vzaloge,
        None
    }
}
