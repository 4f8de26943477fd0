/*
 * Exercises the data-layer managers, resolved from the MvvmCross IoC container, against the shared
 * ServerFixture. The tests cover a confirmed login and the session it keeps, logout, a date the
 * server sends as text, and how flats are grouped by room count. A new class instance is built for
 * each test, so the constructor's ForgetDevice call runs before every test, and tests that need a
 * session call SignIn first. The collection attribute places these tests with the other fixture
 * users, so they share one ServerFixture and xUnit does not run them in parallel.
 */
using System;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Managers.Users;
using DorraVex.Core.Exceptions;
using MvvmCross;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// The data layer's own rules (the session a login keeps, values the server sends as text),
    /// through the managers the app composes, against the server stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class DataTests
    {
        private readonly ServerFixture _server;

        public DataTests(ServerFixture server)
        {
            _server = server;
            // xUnit builds a new instance per test, so ForgetDevice is called once before each
            // test in this class.
            _server.ForgetDevice();
        }

        [Fact]
        public async Task ConfirmedCodeKeepsTheSessionThatLaterCallsSend()
        {
            var login = Mvx.IoCProvider.Resolve<ILoginManager>();
            var users = Mvx.IoCProvider.Resolve<IUsersManager>();
            await login.ReceiveCodeByPhoneNumberAsync("79001234567");
            // Requesting a code makes the fixture record it for this number, and LastCode reads it
            // back, so the test never hard-codes the real code.
            var code = _server.LastCode("79001234567");

            // The wrong code always differs from the real one: if the issued code is 1000 the test
            // sends 1001, otherwise it sends 1000.
            var wrong = await Assert.ThrowsAsync<BadResponceException>(
                () => login.ConfirmPhoneAsync(code == "1000" ? "1001" : "1000", "79001234567"));
            Assert.Equal("Неверный код", wrong.Message);
            // A rejected code must leave no session behind.
            Assert.False(users.IsLoggined);

            // The right code returns the agent id as text, 17 here, and keeps the session that
            // lets GetUserInfoAsync succeed straight after.
            Assert.Equal("17", await login.ConfirmPhoneAsync(code, "79001234567"));
            var agent = await users.GetUserInfoAsync();
            Assert.Equal("Иванов", agent.LastName);
            Assert.Equal("agent@example.ru", agent.Email);
        }

        [Fact]
        public async Task LogoutEndsTheSession()
        {
            await _server.SignIn();
            var users = Mvx.IoCProvider.Resolve<IUsersManager>();

            Assert.True(await Mvx.IoCProvider.Resolve<ILoginManager>().LogoutAsync());

            Assert.False(users.IsLoggined);
            // Once logged out, a call that needs the session throws AuthenticationException
            // instead of returning data.
            await Assert.ThrowsAsync<AuthenticationException>(() => users.GetUserInfoAsync());
        }

        [Fact]
        public async Task DateSentAsTextIsReadAsADate()
        {
            await _server.SignIn();

            // The rate of 2024-01-01 still held at the end of 2024; the next one starts in 2025.
            var commission = await Mvx.IoCProvider.Resolve<ISearchObjectsManager>()
                .GetCommissionByFlat(101101, new DateTime(2024, 12, 31));

            // Date is parsed from the text in the response into a DateTime, while PercentFrom
            // stays the string "3".
            Assert.Equal(new DateTime(2024, 1, 1), commission.Date);
            Assert.Equal("3", commission.PercentFrom);
        }

        [Fact]
        public async Task RoomGroupsWithoutFlatsAreLeftOut()
        {
            // A local function builds a fresh filter for each request so the two calls don't share
            // one instance; the rooms are asked in the order two-room, then studio.
            SearchObjectsEntity Filter() => new SearchObjectsEntity
            {
                CityId = 1,
                BuildingIds = new[] { 1011 },
                FlatRooms = new[] { RoomCounter.TwoRooms, RoomCounter.Studio }
            };
            var manager = Mvx.IoCProvider.Resolve<ISearchObjectsManager>();

            // Single asserts that the building filter yields exactly one block, and the flat
            // search uses a page size of 1000 so its counts can be compared with the block's
            // groups.
            var block = (await manager.SearchObjectsListAsync(Filter(), 0, 20)).Objects.Single();
            var flats = (await manager.SearchFlatListAsync(Filter(), 0, 1000)).Flats;

            var groups = block.FlatsParams.ToList();
            // The groups come back studio first, not in the filter's order.
            Assert.Equal(new[] { RoomCounter.Studio, RoomCounter.TwoRooms }, groups.Select(group => group.FlatType));
            Assert.Equal(flats.Count(flat => flat.IsStudio), groups[0].Count);
            Assert.Equal(flats.Count(flat => flat.NumRooms == 2), groups[1].Count);
            // CostMin must equal the lowest TotalCost among two-room flats; TotalCost is text, so
            // it is parsed with double.Parse under the current culture.
            Assert.Equal(flats.Where(flat => flat.NumRooms == 2).Min(flat => double.Parse(flat.TotalCost)), groups[1].CostMin);
        }
    }
}
