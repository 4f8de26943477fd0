namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// A developer's trade terms; adds nothing to InformationEntity.
    /// </summary>
    public sealed class TradeInformationEntity : InformationEntity
    {
    }
}
