// Stand-in for the DorraVex backend: what the search filters load besides the search itself and
// its dictionaries (SearchObjects.cs): the metro stations of a city. The complexes, buildings and
// developers the filters pick from are served with the developers (Developers.cs).
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        static partial void MapSearch(Api api)
        {
            api.Open("getMetroList", request => new JsonObject
            {
                ["metros"] = new JsonArray(api.Table("metros").OfType<JsonObject>()
                    .Where(metro => Long(metro["city_id"]) == request.Number("CityId"))
                    .Select(metro => (JsonNode)new JsonObject { ["id"] = Long(metro["id"]), ["name"] = Str(metro["name"]) })
                    .ToArray())
            });
        }
    }
}
