/*
 * Fires a rating trigger by name; ignoreCheck defaults to false.
 */
namespace DorraVex.Core.Services.RatingService
{
    public interface IRatingService
    {
        void RateTriggerFire(string trigger, bool ignoreCheck = false);
    }
}
