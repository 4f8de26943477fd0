// Stand-in for Plugin.StoreReview, the store's in-app review prompt: declarations only, for the
// Droid code's compile; nothing here asks the store.
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        Task<bool> RequestReview(bool testMode);
    }

    public static class CrossStoreReview
    {
        public static IStoreReview Current => null;
    }
}
