// Stand-in for the DorraVex backend: the signed-in agent, app versions, the new-app banner (for
// all, or for the agents it names), flat statuses, city districts and push registration.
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
            api.Open("getNewAppInfo", request =>
            {
                // Shown to everyone when show_banner is set, else only to the agents it names.
                var info = (JsonObject)api.Data["new_app"].DeepClone();
                info["show_banner"] = (bool?)info["show_banner"] == true
                                      || (info["agent_ids"] as JsonArray)?.Any(id => (string)id == request.AgentId) == true;
                return info;
            });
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
