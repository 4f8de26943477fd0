// Stand-in for the DorraVex backend: developers (the developers of the seed's complexes), their
// special offers and banners, booking rules, trade terms and booking regulations by building, and
// the complex and building lists the developer pages pick from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        static partial void MapDevelopers(Api api)
        {
            api.Open("getDeveloperList", request =>
            {
                var phrase = request.Text("Phrase");
                var type = request.Text("Type");
                var developers = Developers(api)
                    .Where(developer => string.IsNullOrWhiteSpace(phrase)
                                        || Str(developer["name"]).Contains(phrase.Trim(), StringComparison.OrdinalIgnoreCase))
                    .Where(developer => !Flag(request, "SpecialOffer")
                                        || ActiveOffers(api).Any(offer => Long(offer["developer_id"]) == Long(developer["id"])))
                    .Where(developer => string.IsNullOrEmpty(type)
                                        || Units(api).Any(unit => unit.Type == type && Long(unit.Complex["developer_id"]) == Long(developer["id"])));
                return new JsonObject { ["developers"] = DeveloperRows(developers) };
            });
            api.Open("getDeveloperListByObject", request =>
            {
                var objects = Numbers(request.Body["oid"]).ToList();
                var cityId = request.Number("city_id");
                var developerIds = api.Table("complexes").OfType<JsonObject>()
                    .Where(complex => Long(complex["city_id"]) == cityId && objects.Contains(Long(complex["id"]) ?? 0))
                    .Select(complex => Long(complex["developer_id"])).ToList();
                return new JsonObject
                {
                    ["developers"] = DeveloperRows(Developers(api).Where(developer => developerIds.Contains(Long(developer["id"]))))
                };
            });

            api.Open("getOfferList", request =>
            {
                var developerIds = Numbers(request.Body["DeveloperId"]).ToList();
                return new JsonObject
                {
                    ["offers"] = new JsonArray(ActiveOffers(api)
                        .Where(offer => developerIds.Count == 0 || developerIds.Contains(Long(offer["developer_id"]) ?? 0))
                        .Select(offer => (JsonNode)OfferRow(api, request, offer)).ToArray())
                };
            });
            api.Open("getSpecialOffersBanner", request => new JsonArray(ActiveOffers(api).Where(offer => Bool(offer["banner"]))
                .Select(offer => (JsonNode)OfferRow(api, request, offer)).ToArray()));
            api.Open("getOffer", request =>
            {
                var offer = api.Table("offers").OfType<JsonObject>().FirstOrDefault(item => Long(item["id"]) == request.Number("OfferId"));
                return new JsonObject { ["offer"] = offer == null ? null : OfferRow(api, request, offer) };
            });

            api.Open("getBookingList", request => new JsonObject
            {
                ["bookings"] = InformationRows(DeveloperOf(api, request.Number("DeveloperId"))?["bookings"])
            });
            api.Open("getBooking", request => new JsonObject
            {
                ["booking"] = InformationOf(DeveloperOf(api, request.Number("DeveloperId"))?["bookings"], request.Number("BookingId"))
            });
            api.Open("getTradeInformationList", request => new JsonObject
            {
                ["trade"] = InformationRows(DeveloperOf(api, request.Number("DeveloperId"))?["trade"])
            });
            api.Open("getTradeInformation", request => new JsonObject
            {
                ["trade"] = InformationOf(DeveloperOf(api, request.Number("DeveloperId"))?["trade"], request.Number("TradeId"))
            });
            api.Open("getBookingRegulations", request => BookingRegulations(api, BuildingOf(api, request.Number("BuildingId"))));

            api.Open("getObjectList", request =>
            {
                var cityId = request.Number("cityId");
                var developerId = request.Number("developerId");
                var commercial = request.Text("isCommercial");
                var complexes = api.Table("complexes").OfType<JsonObject>()
                    .Where(complex => cityId == null || Long(complex["city_id"]) == cityId)
                    .Where(complex => developerId == null || Long(complex["developer_id"]) == developerId)
                    .Where(complex => commercial == null || Units(api).Any(unit => unit.Complex == complex
                                                                                 && unit.Type == (commercial == "true" ? "commercial" : "flat")));
                return new JsonObject
                {
                    ["objects"] = new JsonArray(complexes.Select(complex => (JsonNode)new JsonObject
                    {
                        ["id"] = Long(complex["id"]),
                        ["name"] = Str(complex["title"])
                    }).ToArray())
                };
            });
            api.Open("getBuildingList", request =>
            {
                var buildings = new JsonObject();
                foreach (var building in BuildingsOf(api, ComplexOf(api, request.Number("id"))))
                    buildings[Str(building["id"])] = Str(building["title"]);
                return buildings;
            });
        }

        private static IEnumerable<JsonObject> Developers(Api api) => api.Table("developers").OfType<JsonObject>();

        private static JsonObject DeveloperOf(Api api, long? id) => Developers(api).FirstOrDefault(developer => Long(developer["id"]) == id);

        private static JsonArray DeveloperRows(IEnumerable<JsonObject> developers)
            => new JsonArray(developers.Select(developer => (JsonNode)new JsonObject
            {
                ["id"] = Long(developer["id"]),
                ["name"] = Str(developer["name"])
            }).ToArray());

        /// <summary>
        /// Offers that have begun and not yet ended today.
        /// </summary>
        private static IEnumerable<JsonObject> ActiveOffers(Api api)
        {
            var today = DateTime.Today;
            return api.Table("offers").OfType<JsonObject>().Where(offer =>
                (!DateTime.TryParse(Str(offer["date_start"]), Invariant, System.Globalization.DateTimeStyles.None, out var start) || start <= today)
                && (!DateTime.TryParse(Str(offer["date_end"]), Invariant, System.Globalization.DateTimeStyles.None, out var end) || end >= today));
        }

        private static JsonObject OfferRow(Api api, ApiRequest request, JsonObject offer)
        {
            var developer = DeveloperOf(api, Long(offer["developer_id"]));
            return new JsonObject
            {
                ["id"] = Long(offer["id"]),
                ["developer_id"] = Long(offer["developer_id"]),
                ["developer_name"] = Str(developer?["name"]),
                ["name"] = Str(offer["name"]),
                ["preview_description"] = Str(offer["preview_description"]),
                ["description"] = Str(offer["description"]),
                ["description_text"] = Str(offer["description_text"]),
                ["image"] = FileUrl(request, Str(offer["image"])),
                ["orginizer_logo"] = FileUrl(request, Str(developer?["logo"])),
                ["date_start"] = Str(offer["date_start"]),
                ["date_end"] = Str(offer["date_end"])
            };
        }

        private static JsonArray InformationRows(JsonNode items)
            => new JsonArray((items as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(item => (JsonNode)new JsonObject
            {
                ["id"] = Long(item["id"]),
                ["name"] = Str(item["name"])
            }).ToArray());

        private static JsonObject InformationOf(JsonNode items, long? id)
            => (items as JsonArray ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(item => Long(item["id"]) == id) is JsonObject item
                ? new JsonObject { ["id"] = Long(item["id"]), ["name"] = Str(item["name"]), ["description"] = Str(item["description"]) }
                : null;

        /// <summary>
        /// The building's developer's regulations, then the booking terms of the building's complex
        /// under the complex and the building.
        /// </summary>
        private static JsonObject BookingRegulations(Api api, JsonObject building)
        {
            var complex = ComplexOf(api, Long(building["complex_id"]));
            var regulations = DeveloperOf(api, Long(complex["developer_id"]))?["booking_regulations"] as JsonObject ?? new JsonObject();
            var list = regulations["list"]?.DeepClone() as JsonObject ?? new JsonObject();
            var terms = (complex["card_terms"] as JsonObject)?["booking_regulations"] as JsonArray ?? new JsonArray();
            if (terms.Count > 0)
                list[Str(complex["title"])] = new JsonObject
                {
                    [Str(building["title"])] = new JsonArray(terms.OfType<JsonObject>().Select(term => (JsonNode)new JsonObject
                    {
                        ["title"] = Str(term["name"]),
                        ["value"] = null,
                        ["description"] = Str(term["description"])
                    }).ToArray())
                };
            return new JsonObject
            {
                ["list"] = list,
                ["important"] = regulations["important"]?.DeepClone() ?? new JsonArray()
            };
        }
    }
}
