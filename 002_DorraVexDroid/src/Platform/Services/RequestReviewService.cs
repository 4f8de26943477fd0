/*
 * Fulfils the core review request by asking the StoreReview plugin to show the store's review
 * prompt.
 */
using Plugin.StoreReview;
using DorraVex.Core.Services.RatingService;

namespace DorraVex.Droid.Platform.Services
{
    public class RequestReviewService : IRequestReviewService
    {
        public async void RequestReview()
        {
            await CrossStoreReview.Current.RequestReview(false);
        }
    }
}
