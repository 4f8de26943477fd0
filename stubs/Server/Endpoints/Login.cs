// Stand-in for the DorraVex backend: sign-in by a one-time code. The code is printed on the
// server console, as an SMS or e-mail would carry it; only the last code for that phone or
// address confirms, and it gives a session token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        private static readonly Random Codes = new Random();

        private static void MapLogin(Api api)
        {
            var pending = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            JsonObject SendCode(string field, string value)
            {
                if (FindAgent(api, field, value) == null)
                    throw new ApiError(404, "Пользователь не найден");
                var code = Codes.Next(1000, 10000).ToString();
                pending[value] = code;
                api.Log.WriteLine($"[server] code for {value}: {code}");
                return new JsonObject { ["result"] = true };
            }

            JsonObject Confirm(string field, ApiRequest request)
            {
                var value = request.Required(field);
                if (!pending.TryGetValue(value, out var code) || code != request.Text("Code"))
                    throw new ApiError(400, "Неверный код");
                pending.Remove(value);
                var agentId = (string)FindAgent(api, field, value)["id"];
                return new JsonObject { ["agent_id"] = agentId, ["token"] = api.NewSession(agentId) };
            }

            api.Open("loginPhone", request => SendCode("phone", request.Required("Phone")));
            api.Open("loginEmail", request => SendCode("email", request.Required("Email")));
            api.Open("confirmPhone", request => Confirm("Phone", request));
            api.Open("confirmEmail", request => Confirm("Email", request));
            api.Agent("logout", request =>
            {
                api.EndSession(request.Http.Headers["X-TOKEN"].ToString());
                return new JsonObject { ["result"] = true };
            });
            api.Open("getPartnerText", request => api.Data["partner_text"]);
        }

        private static JsonObject FindAgent(Api api, string field, string value)
        {
            field = field.ToLowerInvariant();
            return api.Table("agents").OfType<JsonObject>()
                .FirstOrDefault(agent => string.Equals((string)agent[field], value, StringComparison.OrdinalIgnoreCase));
        }

        private static JsonObject Agent(Api api, ApiRequest request) => FindAgent(api, "id", request.AgentId);
    }
}
