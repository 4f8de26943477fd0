/*
 * Stage values: AllStages is 0 and the default, and Commission is 5.
 */
namespace DorraVex.Core.Data.Enums
{
    public enum StageType
    {
        AllStages,
        Show,
        Booking,
        Request,
        Contract,
        Commission,
    }
}
