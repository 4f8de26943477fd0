using Xamarin.Essentials;

namespace DorraVex.Core.Extensions
{
    public static class NetworkAccessExtensions
    {
        /// <summary>
        /// Only full internet access counts; local or constrained access does not.
        /// </summary>
        public static bool HasConnection(this NetworkAccess networkAccess) => networkAccess == NetworkAccess.Internet;
    }
}
