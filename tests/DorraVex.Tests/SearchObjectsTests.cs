/*
 * Calls the search objects manager as the app's container resolves it, against the fixture's
 * server, and checks the data it returns. The count and the list for the same filter must agree:
 * the number of flats, and the number of distinct complex titles among them. It also checks a
 * flat's card by id and a favourite added then removed, which needs a signed-in user. Last, it
 * checks a flat layout downloaded to a file in the cache directory.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using MvvmCross;
using Xamarin.Essentials;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// SearchObjectsManager and SearchObjectsService as the app composes them, against the server
    /// stand-in: search and its count, a flat's card, favourites, a file saved to the cache.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class SearchObjectsTests
    {
        private readonly ServerFixture _server;
        private readonly ISearchObjectsManager _manager;

        public SearchObjectsTests(ServerFixture server)
        {
            _server = server;
            _server.ForgetDevice();
            // The manager comes from the MvvmCross container, so the tests use the same
            // composition as the app.
            _manager = Mvx.IoCProvider.Resolve<ISearchObjectsManager>();
        }

        [Fact]
        public async Task CountAgreesWithTheListOfTheSameFilter()
        {
            // Each call gets its own, equal filter object, so the count and the list are asked
            // with the same values.
            SearchObjectsEntity Filter() => new SearchObjectsEntity
            {
                CityId = 1,
                PropertyType = PropertyType.Flat,
                FlatRooms = new[] { RoomCounter.OneRoom, RoomCounter.TwoRooms },
                FlatCostTo = 12000
            };

            // Item1 of the count is the number of flats and Item2 the number of complexes, as the
            // asserts below compare them with the list.
            var count = await _manager.SearchObjectsCountAsync(Filter());
            // Asking for 1000 items from 0 is meant to return the whole result in one page, so its
            // length can be compared with the count.
            var list = await _manager.SearchFlatListAsync(Filter(), 0, 1000);

            // FlatCostTo is given in thousands: 12000 limits TotalCost to 12,000,000.
            Assert.All(list.Flats, flat => Assert.True(flat.NumRooms is 1 or 2 && double.Parse(flat.TotalCost) <= 12000000));
            // The filtered count must be at least 1 and below the count for the whole city, so the
            // filter really narrows the result.
            Assert.InRange(count.Item1, 1, (await _manager.SearchObjectsCountAsync(new SearchObjectsEntity { CityId = 1 })).Item1 - 1);
            Assert.Equal(count.Item1, list.ObjectsTotalCount);
            Assert.Equal(count.Item1, list.Flats.Count);
            // The second count is the number of distinct complex titles among the listed flats.
            Assert.Equal(count.Item2, list.Flats.Select(flat => flat.ObjectTitle).Distinct().Count());
        }

        [Fact]
        public async Task FlatCardShowsTheFlatOfThatId()
        {
            var card = await _manager.GetComplexInfoAsync(101103);

            Assert.Equal("101103", card.Id);
            Assert.Equal(101, card.ObjectId);
            Assert.Equal("Невская гавань", card.ObjectTitle);
            Assert.Equal("Корпус 1", card.BuildingTitle);
            Assert.Equal("3", card.Number);
            Assert.Equal("2", card.Floor);
            Assert.Equal("6", card.TotalFloors);
            Assert.Equal("2", card.RoomType);
            Assert.Equal("54.3", card.AreaAll);
            Assert.Equal("13300000", card.TotalCost);
            Assert.Equal("На улицу", card.ViewWindow);
        }

        [Fact]
        public async Task FavouriteIsAddedThenRemoved()
        {
            // Favourites need a signed-in user.
            await _server.SignIn();

            // Each step returns true on success, and the final check reads back false once the
            // flat is removed.
            Assert.True(await _manager.AddFavorite(101101));
            Assert.True(await _manager.CheckFavorite(101101));
            Assert.True(await _manager.RemoveFavorite(101101));
            Assert.False(await _manager.CheckFavorite(101101));
        }

        [Fact]
        public async Task FlatLayoutIsDownloadedIntoTheCache()
        {
            var path = await _manager.GetFlatLayoutJPG(101103);

            // The file goes into the cache directory as layout_<flat id>.png, and GetFullPath
            // normalises the directory before comparing.
            Assert.Equal(Path.Combine(Path.GetFullPath(FileSystem.CacheDirectory), "layout_101103.png"), path);
            var content = File.ReadAllBytes(path);
            // The file must start with the expected eight-byte signature and be longer than 100
            // bytes.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, content.Take(8).ToArray());
            Assert.True(content.Length > 100);
        }
    }
}
