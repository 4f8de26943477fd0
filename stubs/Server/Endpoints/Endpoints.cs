// Stand-in for the DorraVex backend: the endpoint groups, one file per area. An area's partial
// method is written in its own file.
namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        public static void MapAll(Api api)
        {
            api.Public("receiveJ", request => api.NewAccessToken());
            MapCities(api);
            MapLogin(api);
            MapUsers(api);
            MapSearchObjects(api);
            MapSearch(api);
            MapComplexes(api);
            MapMortgage(api);
            MapCabinet(api);
            MapDevelopers(api);
            MapInteraction(api);
            MapStart(api);
        }

        static partial void MapSearch(Api api);

        static partial void MapComplexes(Api api);

        static partial void MapMortgage(Api api);

        static partial void MapCabinet(Api api);

        static partial void MapDevelopers(Api api);

        static partial void MapInteraction(Api api);

        static partial void MapStart(Api api);
    }
}
