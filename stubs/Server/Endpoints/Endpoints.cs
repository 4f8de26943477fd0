// Stand-in for the DorraVex backend: the endpoint groups, one file per area.
namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        public static void MapAll(Api api)
        {
            api.Open("receiveJ", request => api.NewAccessToken());
            MapCities(api);
            MapLogin(api);
            MapUsers(api);
            MapSearchObjects(api);
        }
    }
}
