namespace DorraVex.Core.Common
{
    /// <summary>
    /// Display constants shared by view models and mappers.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Sign written after rouble amounts, e.g. "5 400 000 ₽".
        /// </summary>
        public const string RubleSymbol = "₽";
    }
}
