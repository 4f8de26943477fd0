/*
 * Checks the shared rules of the REST layer through two real services and the login manager,
 * against the fixture's server. An access token is fetched and cached under the JWTCacheKey
 * preference, then sent with calls, and a cached token the server rejects is replaced before the
 * call is retried. With no network access nothing is sent: no token is cached and the result is
 * null. An ended session clears TokenCacheKey and raises AuthenticationException, and a server
 * error comes back as BadResponceException carrying the server's message.
 */
using System.Security.Authentication;
using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Data.Services.Rest.Cities;
using DorraVex.Core.Data.Services.Rest.Users;
using DorraVex.Core.Exceptions;
using MvvmCross;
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
            // Runs before each test, so the preference checks below start from the device state
            // the fixture resets.
            _server.ForgetDevice();
        }

        [Fact]
        public async Task AccessTokenIsFetchedThenSent()
        {
            var cities = await new CitiesService().GetCitiesAsync();

            // The first call had to fetch an access token and cache it before it could get the
            // cities.
            Assert.NotEmpty(Preferences.Get("JWTCacheKey", string.Empty));
            Assert.Null(cities.Error);
            Assert.Contains(cities.Result.Cities, city => city.Name == "Калининград");
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRenewedAndTheCallRetried()
        {
            // A cached value the server does not accept makes the service renew the token and
            // repeat the call, so the cities still come back.
            Preferences.Set("JWTCacheKey", "expired");

            var cities = await new CitiesService().GetCitiesAsync();

            Assert.NotEqual("expired", Preferences.Get("JWTCacheKey", string.Empty));
            Assert.NotEmpty(cities.Result.Cities);
        }

        [Fact]
        public async Task WithoutNetworkNothingIsSent()
        {
            // With network access set to None the service returns null without calling, so not
            // even a token is fetched.
            Connectivity.NetworkAccess = NetworkAccess.None;

            var cities = await new CitiesService().GetCitiesAsync();

            Assert.Null(cities);
            Assert.Empty(Preferences.Get("JWTCacheKey", string.Empty));
        }
    
        [Fact]
        public async Task EndedSessionIsForgottenAndRaised()
        {
            // A session token the server treats as ended is removed from preferences before the
            // exception reaches the caller.
            Preferences.Set("TokenCacheKey", "ended-session");

            await Assert.ThrowsAsync<AuthenticationException>(() => new UsersService().GetUserInfoAsync());

            Assert.Empty(Preferences.Get("TokenCacheKey", string.Empty));
        }

        [Fact]
        public async Task ServerErrorIsRaisedWithItsMessage()
        {
            var login = Mvx.IoCProvider.Resolve<ILoginManager>();

            // The phone number is one the server does not know, and its error text becomes the
            // exception's Message.
            var error = await Assert.ThrowsAsync<BadResponceException>(() => login.ReceiveCodeByPhoneNumberAsync("70000000000"));

            Assert.Equal("Пользователь не найден", error.Message);
        }
    }
}
