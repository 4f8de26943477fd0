namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// A developer's booking terms; adds nothing to InformationEntity.
    /// </summary>
    public sealed class BookingEntity : InformationEntity
    {
    }
}
