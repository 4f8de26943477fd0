// Stand-in for the DorraVex backend: the topics of working with the company, the agent's
// questions, ideas and comments (kept for the run), the FAQ, the company's contacts and
// showrooms, the rules for advertising the company's objects in social media, and the black list
// of agents.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        static partial void MapInteraction(Api api)
        {
            api.Open("getInteractionList", request => new JsonObject
            {
                ["interaction"] = new JsonArray(api.Table("interaction").OfType<JsonObject>()
                    .Select(topic => (JsonNode)new JsonObject { ["id"] = Long(topic["id"]), ["name"] = Str(topic["name"]) }).ToArray())
            });
            api.Open("getInteraction", request => new JsonObject
            {
                ["interaction"] = api.Table("interaction").OfType<JsonObject>().FirstOrDefault(topic => Long(topic["id"]) == request.Number("InteractionId"))?.DeepClone()
            });
            api.Agent("askQuestion", request =>
            {
                var question = request.Required("Question").Trim();
                api.Table("questions").Add(new JsonObject
                {
                    ["agent_id"] = request.AgentId,
                    ["question"] = question,
                    ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", Invariant)
                });
                api.Log.WriteLine($"[server] question from agent {request.AgentId}: {question}");
                return new JsonObject { ["question"] = true };
            });
            api.Open("sendIdea", request =>
            {
                var message = request.Required("Message").Trim();
                string Header(string name) => request.Http.Headers[name].ToString() is var value && value.Length > 0 ? value : null;
                var stars = int.TryParse(Header("X-STAR"), out var given) ? given : (int?)null;
                if (stars != null && (stars < 0 || stars > 5))
                    throw new ApiError(400, "Оценка должна быть от 0 до 5");
                api.Table("ideas").Add(new JsonObject
                {
                    ["agent_id"] = request.AgentId,
                    ["name"] = request.Text("Name"),
                    ["phone"] = request.Text("PhoneNumber"),
                    ["email"] = request.Text("Email"),
                    ["message"] = message,
                    ["os"] = Header("X-OS-VER"),
                    ["model"] = Header("X-MODEL"),
                    ["manufacturer"] = Header("X-MANUFACTURER"),
                    ["stars"] = stars
                });
                api.Log.WriteLine($"[server] idea from {request.Text("Name")} ({request.Text("PhoneNumber")}), stars {stars?.ToString(Invariant) ?? "none"}: {message}");
                return true;
            });

            api.Open("getFaqList", request => new JsonObject
            {
                ["faqs"] = new JsonArray(api.Table("faqs").OfType<JsonObject>()
                    .Select(faq => (JsonNode)new JsonObject { ["id"] = Long(faq["id"]), ["question"] = Str(faq["question"]) }).ToArray())
            });
            api.Open("getFaq", request => new JsonObject
            {
                ["faq"] = api.Table("faqs").OfType<JsonObject>().FirstOrDefault(faq => Long(faq["id"]) == request.Number("FaqId"))?.DeepClone()
            });

            api.Open("getContacts", request => new JsonObject
            {
                ["contacts"] = new JsonArray(api.Table("contacts").OfType<JsonObject>().Select(group => (JsonNode)new JsonObject
                {
                    ["title"] = Str(group["title"]),
                    ["persons"] = new JsonArray((group["persons"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                        .OrderBy(person => Long(person["sort"]) ?? 0)
                        .Select(person => (JsonNode)PersonRow(request, person)).ToArray())
                }).ToArray())
            });
            api.Open("getContact", request =>
            {
                var person = api.Table("contacts").OfType<JsonObject>()
                    .SelectMany(group => (group["persons"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    .FirstOrDefault(item => Long(item["id"]) == request.Number("PersonId"));
                return new JsonObject { ["person"] = person == null ? null : PersonRow(request, person) };
            });
            api.Open("getShowrooms", request => HtmlPage("Шоурумы", api.Table("showrooms").OfType<JsonObject>()
                .Select(room => $"{Str(room["name"])}: {Str(room["address"])}, {Str(room["hours"])}, тел. {Str(room["phone"])}")));
            api.Open("getSocialMediaAdvertisingRules", request => HtmlPage("Правила рекламы в социальных сетях",
                api.Table("advertising_rules").OfType<JsonObject>().Select((rule, index) => $"{index + 1}. {Str(rule["text"])}")));
            api.Agent("getBlackListAgent", request => api.Table("black_agents"));
        }

        private static JsonObject PersonRow(ApiRequest request, JsonObject person) => new JsonObject
        {
            ["id"] = Long(person["id"]),
            ["name"] = Str(person["name"]),
            ["image"] = FileUrl(request, Str(person["image"])),
            ["mobile_phone"] = Str(person["mobile_phone"]),
            ["phone"] = Str(person["phone"]),
            ["emil"] = Str(person["email"]),
            ["additional_email"] = Str(person["additional_email"]),
            ["sort"] = Long(person["sort"]) ?? 0
        };
    }
}
