/*
 * Delivery-term choices: Any is 0 and the default, and Fourth is 5.
 */
namespace DorraVex.Core.Data.Enums
{
    public enum TermsOfDeliveryType
    {
        Any,
        Done,
        First,
        Second,
        Third,
        Fourth
    }
}
