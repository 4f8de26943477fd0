// Stand-in for the DorraVex backend: the signed-in agent, app versions, the new-app banner,
// flat statuses, city districts and push registration.
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        private static void MapUsers(Api api)
        {
            api.Agent("getUserInfo", request => Agent(api, request));
            api.Agent("getIconID", request => (int?)Agent(api, request)["icon_id"] ?? 0);
            api.Agent("confirmPush", request =>
            {
                Agent(api, request)["push_token"] = request.Text("Token") ?? string.Empty;
                return true;
            });
            api.Open("checkUpdates", request => api.Table("versions").FirstOrDefault());
            api.Open("getUpdatesInfo", request => new JsonObject { ["versions"] = api.Table("versions").DeepClone() });
            api.Open("getNewAppInfo", request => api.Data["new_app"]);
            api.Open("getStatusFlatsList", request => api.Table("statuses"));
            api.Open("getAreaList", request => new JsonObject
            {
                ["areas"] = new JsonArray(api.Table("areas").OfType<JsonObject>()
                    .Where(area => (long?)area["city_id"] == request.Number("CityId"))
                    .Select(area => area.DeepClone()).ToArray())
            });
        }
    }
}
