using System.Threading.Tasks;
using DorraVex.Core.Data.Services.Rest.Cities;
using Xamarin.Essentials;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// The rules of BaseRestService that every call rests on, through real services against the
    /// server stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class RestRulesTests
    {
        private readonly ServerFixture _server;

        public RestRulesTests(ServerFixture server)
        {
            _server = server;
            _server.ForgetDevice();
        }

        [Fact]
        public async Task AccessTokenIsFetchedThenSent()
        {
            var cities = await new CitiesService().GetCitiesAsync();

            Assert.NotEmpty(Preferences.Get("JWTCacheKey", string.Empty));
            Assert.Null(cities.Error);
            Assert.Contains(cities.Result.Cities, city => city.Name == "Калининград");
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRenewedAndTheCallRetried()
        {
            Preferences.Set("JWTCacheKey", "expired");

            var cities = await new CitiesService().GetCitiesAsync();

            Assert.NotEqual("expired", Preferences.Get("JWTCacheKey", string.Empty));
            Assert.NotEmpty(cities.Result.Cities);
        }

        [Fact]
        public async Task WithoutNetworkNothingIsSent()
        {
            Connectivity.NetworkAccess = NetworkAccess.None;

            var cities = await new CitiesService().GetCitiesAsync();

            Assert.Null(cities);
            Assert.Empty(Preferences.Get("JWTCacheKey", string.Empty));
        }
    }
}
