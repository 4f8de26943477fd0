// Stand-in for the DorraVex backend: what the app's start needs beside sign-in and versions. The
// onboarding stories (tutorial and advertising categories): a story is shown while its dates hold,
// and a one-show story the agent has viewed is left out unless the request asks for viewed ones.
// E-mails the app sends (a trial access request, a booking request) go to an outbox and are
// printed on the server console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        static partial void MapStart(Api api)
        {
            api.Open("getListSlidesCategories", request =>
            {
                var slides = Slides(api, request, null).ToList();
                return new JsonArray(api.Table("onboarding_categories").OfType<JsonObject>()
                    .Where(category => slides.Any(slide => (long?)slide["category_id"] == (long?)category["id"]))
                    .Select(category => category.DeepClone()).ToArray());
            });
            api.Open("getSlidesByCategory", request =>
            {
                var categoryId = request.Number("CategoryId") ?? throw new ApiError(400, "Не передан параметр CategoryId");
                var category = api.Table("onboarding_categories").OfType<JsonObject>()
                    .FirstOrDefault(item => (long?)item["id"] == categoryId) ?? throw new ApiError(404, "Категория не найдена");
                return new JsonArray(Slides(api, request, categoryId).Select(slide =>
                {
                    var copy = (JsonObject)slide.DeepClone();
                    copy["category_title"] = (string)category["title"];
                    return (JsonNode)copy;
                }).ToArray());
            });
            api.Agent("viewedSlide", request =>
            {
                var slideId = request.Number("SlideId");
                if (!api.Table("onboarding_slides").OfType<JsonObject>().Any(slide => (long?)slide["id"] == slideId))
                    throw new ApiError(404, "Слайд не найден");
                var viewed = api.Table("onboarding_viewed");
                if (!viewed.OfType<JsonObject>().Any(item => (string)item["agent_id"] == request.AgentId && (long?)item["slide_id"] == slideId))
                    viewed.Add(new JsonObject { ["agent_id"] = request.AgentId, ["slide_id"] = slideId });
                return true;
            });
            api.Open("sendEmail", request =>
            {
                var addresses = (request.Body["Email"] as JsonArray)?.Select(address => (string)address)
                    .Where(address => !string.IsNullOrWhiteSpace(address)).ToList();
                if (addresses == null || addresses.Count == 0)
                    throw new ApiError(400, "Не передан параметр Email");
                var subject = request.Required("Subject");
                var message = request.Required("Message");
                api.Table("outbox").Add(new JsonObject
                {
                    ["to"] = new JsonArray(addresses.Select(address => (JsonNode)address).ToArray()),
                    ["subject"] = subject,
                    ["message"] = message,
                    ["agent_id"] = request.AgentId,
                    ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                });
                api.Log.WriteLine($"[server] e-mail to {string.Join(", ", addresses)}: {subject}\n{message}");
                return true;
            });
        }

        /// <summary>
        /// The stories of a category (or of all) shown today, in order, without the one-show stories
        /// this agent has viewed unless ReturnShowed is set.
        /// </summary>
        private static IEnumerable<JsonObject> Slides(Api api, ApiRequest request, long? categoryId)
        {
            var today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            var returnShowed = string.Equals(request.Text("ReturnShowed"), "true", StringComparison.OrdinalIgnoreCase);
            var viewed = api.Table("onboarding_viewed").OfType<JsonObject>()
                .Where(item => request.AgentId != null && (string)item["agent_id"] == request.AgentId)
                .Select(item => (long?)item["slide_id"]).ToList();
            return api.Table("onboarding_slides").OfType<JsonObject>()
                .Where(slide => categoryId == null || (long?)slide["category_id"] == categoryId)
                .Where(slide => string.CompareOrdinal((string)slide["started_at"] ?? string.Empty, today) <= 0
                                && string.CompareOrdinal((string)slide["end_at"] ?? "9999-12-31", today) >= 0)
                .Where(slide => returnShowed || (bool?)slide["one_show"] != true || !viewed.Contains((long?)slide["id"]))
                .OrderBy(slide => (long?)slide["id"]);
        }
    }
}
