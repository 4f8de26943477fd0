/*
 * Declares a single parameterless call to request a review.
 */
namespace DorraVex.Core.Services.RatingService
{
    public interface IRequestReviewService
    {
        void RequestReview();
    }
}
