// Stand-in for the DorraVex backend: cities.
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        private static void MapCities(Api api)
        {
            api.Open("getCityList", request => new JsonObject { ["cities"] = api.Table("cities").DeepClone() });
        }
    }
}
