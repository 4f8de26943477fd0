// Stand-in for the DorraVex backend: the search of complexes, buildings, flats, commercial
// premises, parking places and storages ("search" and "searchCommercial", whose "group" names the
// shape of the answer), the filter dictionaries, object and flat cards, files (photos, plans,
// documents, presentations) served by name from getFile, and for the signed-in agent favourites,
// comparison, viewed flats, reservations, commissions; mortgage offers are computed from the
// seed's bank programs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// The status id of a sold unit (the app's StatusType.Prodana); 0 is on sale, 7 reserved.
        /// </summary>
        private const long SoldStatus = 1;

        /// <summary>
        /// A flat, premises, parking place or storage with its building and complex.
        /// </summary>
        private sealed class Unit
        {
            public JsonObject Flat;
            public JsonObject Building;
            public JsonObject Complex;

            public long Id => Long(Flat["id"]) ?? 0;
            public string Type => Str(Flat["type"]);
            public double Cost => Dbl(Flat["totalcost"]);
            public double Area => Dbl(Flat["area_all"]);
            public int Floor => (int)(Long(Flat["floor"]) ?? 0);
        }

        /// <summary>
        /// Files made during the run (presentations, offers, terms) and the tokens some need.
        /// </summary>
        private sealed class FileStore
        {
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.Ordinal);
            public readonly Dictionary<string, string> Tokens = new Dictionary<string, string>(StringComparer.Ordinal);
            public int Presentations;
        }

        private static void MapSearchObjects(Api api)
        {
            var store = new FileStore();

            api.Open("search", request => Search(api, request, false));
            api.Open("searchCommercial", request => Search(api, request, true));
            api.Open("getDirectory", request => SearchDirectory(api, request));
            api.Open("getFilterSubwayDistance", request => Directories(api)["subway_distance"]);
            api.Open("getAutocompletion", request => Autocompletion(api, request));
            api.Open("getSortParams", request =>
                ((JsonObject)Directories(api)["sort"])[request.Text("Entrance") == "true" ? "entrance" : "search"]);
            api.Open("getApplicationsSort", request => ((JsonObject)Directories(api)["sort"])["applications"]);

            api.Open("getFlat", request => new JsonObject
            {
                ["flat"] = UnitCard(api, request, UnitOf(api, request.Number("flat_id"), "flat", "Квартира не найдена"),
                    request.Body["filters"] as JsonObject)
            });
            api.Open("getCommercialFlatSimple", request => new JsonObject
            {
                ["flat"] = UnitCard(api, request, UnitOf(api, request.Number("FlatId"), "commercial", "Помещение не найдено"), null)
            });
            api.Open("getCarPlace", request => new JsonObject
            {
                ["car_place"] = UnitCard(api, request, UnitOf(api, request.Number("CarPlaceId"), "parking", "Машино-место не найдено"), null)
            });
            api.Open("getStorage", request => new JsonObject
            {
                ["car_place"] = UnitCard(api, request, UnitOf(api, request.Number("StorageId"), "pantry", "Кладовая не найдена"), null)
            });
            api.Open("getBuildingFloorsImageNew", request =>
            {
                var building = BuildingOf(api, request.Number("BuildingId"));
                var images = new JsonObject();
                foreach (var image in (building["floor_images"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    images[Str(image["id"])] = new JsonObject
                    {
                        ["image"] = FileUrl(request, Str(image["image"])),
                        ["floor"] = Str(image["floor"]),
                        ["section_id"] = Str(image["section_id"]),
                        ["title"] = Str(image["title"])
                    };
                return images;
            });

            api.Open("getObjectSimple", request => new JsonObject
            {
                ["object"] = ObjectCard(api, request, request.Number("object_id"), (request.Body["filters"] as JsonObject)?["type"] is JsonValue type ? type.ToString() : "flat",
                    request.Body["filters"] as JsonObject)
            });
            api.Open("getObjectCommercialSimple", request => new JsonObject
            {
                ["object"] = ObjectCard(api, request, request.Number("object_id"), "commercial", null)
            });
            api.Open("getBuildingsMapImagesByObject", request =>
            {
                var complex = ComplexOf(api, request.Number("ObjectId"));
                var images = new JsonObject();
                foreach (var building in BuildingsOf(api, complex).Where(building => Str(building["map_image"]) != null))
                    images[Str(building["id"])] = FileUrl(request, Str(building["map_image"]));
                return images;
            });
            api.Open("getObjectConstruction", request =>
            {
                var complex = ComplexOf(api, request.Number("ObjectId"));
                var buildingId = request.Number("BuildingId") ?? 0;
                return new JsonObject
                {
                    ["constructions"] = new JsonArray(BuildingsOf(api, complex)
                        .Where(building => buildingId == 0 || Long(building["id"]) == buildingId)
                        .Where(building => (building["constructions"] as JsonArray)?.Count > 0)
                        .Select(building => (JsonNode)new JsonObject
                        {
                            ["building_id"] = Long(building["id"]),
                            ["building_title"] = Str(building["title"]),
                            ["albums"] = new JsonArray(((JsonArray)building["constructions"]).OfType<JsonObject>()
                                .Select(album => (JsonNode)new JsonObject
                                {
                                    ["date"] = Str(album["date"]),
                                    ["title"] = Str(album["title"]),
                                    ["images"] = Urls(request, album["images"])
                                }).ToArray())
                        }).ToArray())
                };
            });
            api.Open("getObjectFinish", request =>
            {
                var finish = ComplexOf(api, request.Number("ObjectId"))["finish"] as JsonObject;
                return finish == null ? null : Finishings(request, finish);
            });
            api.Open("getFinishAdditionalOrder", request =>
            {
                var unit = UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена");
                return HasFinishOrder(unit) ? Finishings(request, (JsonObject)unit.Building["finish_order"]) : null;
            });
            api.Open("getBuildingFinish", request =>
            {
                var finishings = BuildingOf(api, request.Number("BuildingId"))["finishings"] as JsonArray;
                if (finishings == null || finishings.Count == 0)
                    return null;
                return new JsonArray(finishings.OfType<JsonObject>().Select(finishing => (JsonNode)new JsonObject
                {
                    ["title"] = Str(finishing["title"]),
                    ["images"] = Urls(request, finishing["images"]),
                    ["description"] = Str(finishing["description"])
                }).ToArray());
            });
            api.Open("getBuildingTDesc", request =>
            {
                var building = BuildingOf(api, request.Number("BuildingId"));
                var file = Str(building["tech_file"]);
                return new JsonObject
                {
                    ["file"] = file == null ? null : FileUrl(request, file),
                    ["array"] = building["tech"]?.DeepClone() ?? new JsonArray()
                };
            });
            api.Open("getCardTerms", request =>
            {
                var building = request.Number("BuildingId") != null
                    ? BuildingOf(api, request.Number("BuildingId"))
                    : UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена").Building;
                var complex = ComplexOf(api, Long(building["complex_id"]));
                var name = $"terms_{Long(building["id"])}.html";
                store.Files[name] = Encoding.UTF8.GetBytes(TermsPage(complex, building));
                return FileUrl(request, name);
            });
            // The booking and deal conditions of a building's complex as pages of their own (the
            // app sends the building's id as BuildingId).
            api.Open("getBookingConditions", request => ConditionsPage(api, request, store, "booking", "Условия бронирования", "booking_regulations"));
            api.Open("getConditionsTransactions", request => ConditionsPage(api, request, store, "deals", "Условия проведения сделок", "dealing_regulations"));
            api.Open("getObjectWebcam", request =>
            {
                var webcams = new JsonObject();
                foreach (var webcam in (ComplexOf(api, request.Number("ObjectId"))["webcams"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    webcams[Str(webcam["id"])] = webcam.DeepClone();
                return new JsonObject { ["webcam"] = webcams };
            });

            api.Open("getPresentationSections", request =>
            {
                var units = FlatIds(request, "FlatIds").Select(id => UnitOf(api, id, null, $"Квартира {id} не найдена")).ToList();
                if (units.Count == 0)
                    throw new ApiError(400, "Не выбраны квартиры");
                var withConstructions = units.Any(unit => (unit.Building["constructions"] as JsonArray)?.Count > 0);
                var sections = new JsonObject();
                foreach (var section in ((JsonArray)Directories(api)["presentation_sections"]).OfType<JsonObject>())
                {
                    if (Long(section["id"]) == 5 && !withConstructions)
                        continue;
                    sections[Str(section["id"])] = new JsonObject { ["title"] = Str(section["title"]), ["selected"] = Bool(section["selected"]) };
                }
                return new JsonObject { ["sections"] = sections };
            });
            api.Open("getPresentationTitle", request => UnitTitle(UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена")));
            api.Open("presentationGenerate", request => GeneratePresentation(api, request, store));
            api.Open("getBuildingPresentation", request =>
            {
                var building = BuildingOf(api, request.Number("building_id"));
                var email = request.Required("email");
                if (!email.Contains("@"))
                    throw new ApiError(400, "Email указан неверно");
                if (Str(building["presentation"]) == null)
                    return false;
                api.Log.WriteLine($"[server] presentation of building {Long(building["id"])} sent to {email}");
                return true;
            });
            api.Open("getCommercialPresentations", request =>
            {
                var complex = ComplexOf(api, request.Number("ObjectId"));
                var presentations = (complex["commercial_presentations"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
                var email = request.Text("Email");
                if (email != null)
                {
                    if (!email.Contains("@"))
                        throw new ApiError(400, "Email указан неверно");
                    if (presentations.Count == 0)
                        return false;
                    api.Log.WriteLine($"[server] commercial presentation of object {Long(complex["id"])} sent to {email}");
                    return true;
                }
                return new JsonArray(presentations.Select(presentation => (JsonNode)new JsonObject
                {
                    ["name"] = Str(presentation["name"]),
                    ["href"] = FileUrl(request, Str(presentation["file"]))
                }).ToArray());
            });
            api.Open("getFlatLayoutJPG", request =>
            {
                var unit = UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена");
                var image = Str(unit.Flat["image"]);
                if (image == null)
                    return null;
                var name = $"layout_{unit.Id}.png";
                var token = Guid.NewGuid().ToString("N");
                store.Files[name] = Png(image);
                store.Tokens[name] = token;
                return new JsonObject { ["url"] = FileUrl(request, name), ["token"] = token };
            });
            api.Public("getFile", request => GetFile(api, request, store));

            api.Open("getMortgageTerms2", request => MortgageOffers(api, request, store, false));
            api.Open("mortgageBanksPrograms", request => MortgageOffers(api, request, store, false));
            api.Open("mortgageBankPrograms", request => MortgageOffers(api, request, store, true));

            api.Agent("checkFavorite", request => new JsonObject { ["favorite"] = Marked(api, "favorites", request, UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена")) });
            api.Agent("addFavorite", request =>
            {
                var unit = UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена");
                if (!Marked(api, "favorites", request, unit))
                    api.Table("favorites").Add(new JsonObject { ["agent_id"] = request.AgentId, ["flat_id"] = unit.Id });
                return new JsonObject { ["favorite"] = true };
            });
            api.Agent("removeFavorite", request =>
            {
                var unit = UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена");
                Unmark(api, "favorites", request, unit);
                return new JsonObject { ["favorite"] = false };
            });
            api.Agent("checkCompared", request => Marked(api, "compared", request, UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена")));
            api.Agent("toggleCompared", request =>
            {
                var unit = UnitOf(api, request.Number("FlatId"), "flat", "Сравнивать можно только квартиры");
                if (Marked(api, "compared", request, unit))
                {
                    Unmark(api, "compared", request, unit);
                    return false;
                }
                api.Table("compared").Add(new JsonObject { ["agent_id"] = request.AgentId, ["flat_id"] = unit.Id });
                return true;
            });
            api.Agent("addFlatView", request =>
            {
                var unit = UnitOf(api, request.Number("FlatId"), null, "Квартира не найдена");
                Unmark(api, "viewed", request, unit);
                api.Table("viewed").Add(new JsonObject
                {
                    ["agent_id"] = request.AgentId,
                    ["flat_id"] = unit.Id,
                    ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", Invariant)
                });
                return true;
            });
            api.Agent("getViewedFlats", request => new JsonArray(api.Table("viewed").OfType<JsonObject>()
                .Where(view => Str(view["agent_id"]) == request.AgentId)
                .Reverse()
                .Select(view => UnitOf(api, Long(view["flat_id"]), null, null))
                .Where(unit => unit != null)
                .Select(unit => (JsonNode)RecentFlat(api, request, unit))
                .ToArray()));
            api.Agent("clearFlatsView", request =>
            {
                var table = api.Table("viewed");
                foreach (var view in table.OfType<JsonObject>().Where(view => Str(view["agent_id"]) == request.AgentId).ToList())
                    table.Remove(view);
                return true;
            });
            api.Agent("reservation", request =>
            {
                var agent = Agent(api, request);
                return new JsonObject
                {
                    ["reservation"] = new JsonObject
                    {
                        ["agent_name"] = $"{Str(agent["last_name"])} {Str(agent["first_name"])}",
                        ["phone"] = Str(agent["phone"])
                    }
                };
            });
            api.Agent("sendReservation", request =>
            {
                var unit = UnitOf(api, request.Number("flat_id"), null, "Квартира не найдена");
                if (Long(unit.Flat["status_id"]) == SoldStatus)
                    throw new ApiError(400, "Объект уже продан");
                if (string.IsNullOrWhiteSpace(request.Text("client_name")) || string.IsNullOrWhiteSpace(request.Text("client_phone")))
                    throw new ApiError(400, "Укажите имя и телефон клиента");
                var reservations = api.Table("reservations");
                reservations.Add(new JsonObject
                {
                    ["id"] = reservations.Count + 1,
                    ["agent_id"] = request.AgentId,
                    ["flat_id"] = unit.Id,
                    ["agent_name"] = request.Text("agent_name"),
                    ["agent_phone"] = request.Text("agent_phone"),
                    ["client_name"] = request.Text("client_name"),
                    ["client_phone"] = request.Text("client_phone"),
                    ["message"] = request.Text("message"),
                    ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", Invariant)
                });
                api.Log.WriteLine($"[server] reservation of {unit.Id} for {request.Text("client_name")}");
                return new JsonObject { ["reservation"] = new JsonObject { ["send"] = true } };
            });
            api.Agent("getCommissionObject", request =>
            {
                var complex = ComplexOf(api, request.Number("ObjectId"));
                var row = Commission(api, complex, request.Text("IsCommercial") == "true", request.Text("Date"));
                return row == null ? null : new JsonObject
                {
                    ["percent_from"] = Str(row["percent_from"]),
                    ["percent_to"] = Str(row["percent_to"]),
                    ["comment_from"] = Str(row["comment_from"]),
                    ["comment_to"] = Str(row["comment_to"]),
                    ["info"] = Str(row["info"]),
                    ["object_id"] = Str(complex["id"]),
                    ["object_name"] = Str(complex["title"]),
                    ["developer_name"] = Str(complex["dev_header"]),
                    ["developer_id"] = Str(complex["developer_id"]),
                    ["date_from"] = Str(row["date_from"])
                };
            });
            api.Agent("getCommissionFlat", request =>
            {
                var unit = UnitOf(api, request.Number("id"), null, "Квартира не найдена");
                if (!Bool(unit.Flat["has_commission"]))
                    return null;
                var row = Commission(api, unit.Complex, unit.Type == "commercial", request.Text("date"));
                return row == null ? null : new JsonObject
                {
                    ["percentFrom"] = Str(row["percent_from"]),
                    ["percentTo"] = Str(row["percent_to"]),
                    ["date"] = Str(row["date_from"])
                };
            });
            api.Agent("getCommissionKV", request =>
            {
                var date = Day(request.Text("Date"));
                var row = api.Table("commission_kv").OfType<JsonObject>()
                    .Where(kv => Long(kv["type"]) == request.Number("Type") && string.CompareOrdinal(Str(kv["date"]), date) <= 0)
                    .OrderByDescending(kv => Str(kv["date"]), StringComparer.Ordinal)
                    .FirstOrDefault();
                return row == null ? null : new JsonObject
                {
                    ["concessionType"] = Str(row["concession_type"]),
                    ["percentFrom"] = Str(row["percent_from"]),
                    ["percentTo"] = Str(row["percent_to"]),
                    ["date"] = Str(row["date"])
                };
            });
        }

        #region Searching

        private static JsonNode Search(Api api, ApiRequest request, bool commercial)
        {
            var kind = commercial ? "commercial" : request.Text("type") ?? "flat";
            var all = Units(api).ToList();
            var firstFloors = all.GroupBy(unit => (Long(unit.Building["id"]), unit.Type))
                .ToDictionary(group => group.Key, group => group.Min(unit => unit.Floor));
            var matched = all.Where(unit => unit.Type == kind && Matches(api, request, unit, all, firstFloors)).ToList();
            var offset = (int)(request.Number("offset") ?? 0);
            var limit = (int)(request.Number("limit") ?? 0);

            switch (request.Text("group") ?? "blocks")
            {
                case "count":
                    return new JsonObject
                    {
                        ["objectsCount"] = matched.Select(unit => Long(unit.Complex["id"])).Distinct().Count(),
                        ["flatsCount"] = matched.Count
                    };
                case "objects":
                {
                    var complexes = SortGroups(matched.GroupBy(unit => unit.Complex), request).ToList();
                    return new JsonObject
                    {
                        ["objects"] = new JsonArray(Page(complexes, offset, limit).Select(group => (JsonNode)ComplexRow(request, group.Key, group.ToList())).ToArray()),
                        ["count"] = complexes.Count.ToString(Invariant),
                        ["count_flats"] = matched.Count.ToString(Invariant)
                    };
                }
                case "blocks":
                {
                    var blocks = SortGroups(matched.GroupBy(unit => unit.Building), request).ToList();
                    var objects = new JsonObject();
                    foreach (var block in Page(blocks, offset, limit))
                        objects[Str(block.Key["id"])] = commercial ? CommercialBlock(block.ToList()) : Block(block.ToList());
                    return new JsonObject
                    {
                        ["objects"] = objects,
                        // The commercial list's total is shown as the number of premises.
                        ["count"] = (commercial ? matched.Count : blocks.Count).ToString(Invariant),
                        ["count_obj"] = blocks.Select(block => Long(block.Key["complex_id"])).Distinct().Count().ToString(Invariant)
                    };
                }
                case "flats":
                    return new JsonObject
                    {
                        ["flats"] = new JsonArray(Page(Sort(matched, request), offset, limit).Select(unit => (JsonNode)FlatRow(api, request, unit)).ToArray()),
                        ["count"] = matched.Count.ToString(Invariant)
                    };
                case "map":
                {
                    var complexes = matched.GroupBy(unit => unit.Complex).ToList();
                    return new JsonObject
                    {
                        ["objects"] = new JsonArray(Page(complexes, offset, limit).Select(group => (JsonNode)new JsonObject
                        {
                            [Str(group.Key["id"])] = new JsonObject
                            {
                                ["title"] = Str(group.Key["title"]),
                                ["lat"] = Dbl(group.Key["lat"]),
                                ["lon"] = Dbl(group.Key["lon"]),
                                ["cnt"] = group.Count(),
                                ["cost_max"] = (long)group.Max(unit => unit.Cost),
                                ["cost_min"] = (long)group.Min(unit => unit.Cost)
                            }
                        }).ToArray()),
                        ["count"] = complexes.Count
                    };
                }
                case "floors":
                    return Entrances(matched, request, (section, entrance, units) =>
                    {
                        var floors = new JsonObject();
                        foreach (var floor in units.GroupBy(unit => unit.Floor).OrderByDescending(floor => floor.Key))
                        {
                            var cells = new JsonObject();
                            foreach (var unit in floor.OrderBy(unit => Long(unit.Flat["position"])))
                                cells[Str(unit.Flat["position"])] = FloorCell(api, request, unit);
                            floors[floor.Key.ToString(Invariant)] = cells;
                        }
                        return floors;
                    });
                case "layouts":
                    return Entrances(matched, request, (section, entrance, units) =>
                    {
                        var layouts = new JsonObject();
                        foreach (var layout in Sort(units, request).GroupBy(unit => $"{RoomsText(unit)}-{Str(unit.Flat["position"])}"))
                        {
                            var first = layout.First();
                            layouts[layout.Key] = new JsonObject
                            {
                                ["layout"] = FileUrl(request, Str(first.Flat["image"])),
                                ["area_all"] = first.Area,
                                ["num_rooms"] = RoomsText(first),
                                ["flats"] = new JsonArray(layout.Select(unit =>
                                {
                                    var cell = StatusFields(api, unit, new JsonObject
                                    {
                                        ["id"] = unit.Id,
                                        ["totalcost"] = unit.Cost,
                                        ["totalcost_base"] = Dbl(unit.Flat["totalcost_base"]),
                                        ["number"] = Str(unit.Flat["number"]),
                                        ["floor"] = unit.Floor,
                                        ["floors"] = Long(unit.Building["floors"])
                                    });
                                    cell["section"] = section;
                                    cell["entrance_name"] = entrance;
                                    return (JsonNode)cell;
                                }).ToArray())
                            };
                        }
                        return layouts;
                    });
                case "entrances":
                    return Entrances(matched, request, (section, entrance, units) => new JsonArray(Sort(units, request).Select(unit =>
                    {
                        var row = StatusFields(api, unit, new JsonObject
                        {
                            ["id"] = unit.Id,
                            ["totalcost"] = unit.Cost,
                            ["totalcost_base"] = Dbl(unit.Flat["totalcost_base"]),
                            ["area_all"] = unit.Area,
                            ["num_rooms"] = RoomsText(unit),
                            ["number"] = Str(unit.Flat["number"]),
                            ["section"] = section,
                            ["entrance_name"] = entrance,
                            ["floor"] = unit.Floor,
                            ["image"] = FileUrl(request, Str(unit.Flat["image"]))
                        });
                        return (JsonNode)row;
                    }).ToArray()));
                case "garage":
                {
                    var buildings = new JsonObject();
                    foreach (var building in matched.GroupBy(unit => Str(unit.Building["id"])))
                    {
                        var sections = new JsonObject();
                        foreach (var section in building.GroupBy(unit => Str(unit.Flat["garage_section"]) ?? "1").OrderBy(section => section.Key, StringComparer.Ordinal))
                        {
                            var sizes = new JsonObject();
                            foreach (var size in section.GroupBy(unit => unit.Area).OrderBy(size => size.Key))
                                sizes[size.Key.ToString(Invariant)] = new JsonObject
                                {
                                    ["area_all"] = size.Key.ToString(Invariant),
                                    ["flats"] = new JsonArray(size.OrderBy(unit => unit.Id).Select(unit => (JsonNode)InThousands(ParkingRow(api, request, unit))).ToArray())
                                };
                            sections[section.Key] = sizes;
                        }
                        buildings[building.Key] = sections;
                    }
                    return new JsonObject { ["buildings"] = buildings };
                }
                case "parking":
                {
                    var places = Page(Sort(matched, request), offset, limit).ToList();
                    var sections = new JsonObject();
                    foreach (var section in places.GroupBy(unit => $"Секция {Str(unit.Flat["garage_section"]) ?? "1"}"))
                        sections[section.Key] = new JsonArray(section.Select(unit => (JsonNode)ParkingRow(api, request, unit)).ToArray());
                    return new JsonObject
                    {
                        ["flats"] = sections,
                        ["count"] = matched.Count.ToString(Invariant),
                        ["count_obj"] = matched.Select(unit => Long(unit.Complex["id"])).Distinct().Count().ToString(Invariant)
                    };
                }
                default:
                    throw new ApiError(400, $"Неизвестная группа поиска {request.Text("group")}");
            }
        }

        /// <summary>
        /// Every filter field of the request that is set narrows the search.
        /// </summary>
        private static bool Matches(Api api, ApiRequest request, Unit unit, List<Unit> all,
            Dictionary<(long?, string), int> firstFloors)
        {
            var flat = unit.Flat;
            var building = unit.Building;
            var complex = unit.Complex;
            var cityId = request.Number("city_id") ?? 0;
            if (cityId > 0 && Long(complex["city_id"]) != cityId)
                return false;
            if (!InList(request, "building_id", Str(building["id"])) || !InList(request, "developer", Str(complex["developer_id"])))
                return false;
            if (!InList(request, "status", Str(flat["status_id"])) || !InList(request, "flat_entrance", Str(flat["entrance"])))
                return false;
            if (unit.Type == "flat" && !InList(request, "flat_rooms", RoomKey(unit)))
                return false;

            var multisearch = (request.Text("multisearch") ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in multisearch.GroupBy(token => token.Substring(0, token.IndexOfAny("0123456789".ToCharArray()) is var at && at > 0 ? at : token.Length)))
            {
                bool Has(string field, JsonObject item) => part.Any(token => token.Substring(part.Key.Length) == Str(item[field]));
                var found = part.Key switch
                {
                    "addr_" => Has("id", building),
                    "locid" => Has("location_id", complex),
                    "areaid_" => Has("area_id", complex),
                    "subid_" => Has("metro_id", complex),
                    "objid_" => Has("id", complex),
                    _ => true
                };
                if (!found)
                    return false;
            }

            // The full cost bounds come in thousands of roubles, as the filters keep and show them.
            if (!InRange(unit.Cost, request.Decimal("flat_cost_from") * 1000, request.Decimal("flat_cost_to") * 1000))
                return false;
            if (!InRange(unit.Area, request.Decimal("flat_area_all_from"), request.Decimal("flat_area_all_to")))
                return false;
            var meterCost = unit.Area > 0 ? unit.Cost / unit.Area : 0;
            if (!InRange(meterCost, request.Decimal("cost_m_from"), request.Decimal("cost_m_to") ?? request.Decimal("flat_price_to")))
                return false;
            if (!InRange(Dbl(flat["area_kitchen"]), request.Decimal("flat_area_kitchen_from"), request.Decimal("flat_area_kitchen_to")))
                return false;
            if (!InRange(unit.Floor, request.Decimal("flat_floor_from"), request.Decimal("flat_floor_to")))
                return false;
            var floors = Long(building["floors"]) ?? 0;
            if (Flag(request, "flat_floor_not_first") && unit.Floor == firstFloors[(Long(building["id"]), unit.Type)])
                return false;
            if (Flag(request, "flat_floor_not_last") && unit.Floor == floors)
                return false;
            if (Flag(request, "flat_floor_last") && unit.Floor != floors)
                return false;
            var maxFloors = request.Number("building_floors") ?? 0;
            if (maxFloors > 0 && floors > maxFloors)
                return false;
            var ceiling = request.Decimal("ceiling_height_from") ?? 0;
            if (ceiling > 0 && Dbl(flat["ceiling_height"]) < (ceiling > 10 ? ceiling / 100 : ceiling))
                return false;
            var number = request.Number("flat_number") ?? 0;
            if (number > 0 && Str(flat["number"]) != number.ToString(Invariant))
                return false;

            if (Flag(request, "flat_is_euro") && !Bool(flat["euro"]))
                return false;
            if ((Flag(request, "flat_apartament") || request.Text("apartments") == "2") && !Bool(flat["apartments"]))
                return false;
            if (request.Text("apartments") == "3" && Bool(flat["apartments"]))
                return false;
            var assignment = request.Text("flat_assignment");
            if (assignment == "2" && !Bool(flat["assignment"]) || assignment == "3" && Bool(flat["assignment"]))
                return false;
            var finishes = Values(request, "flat_finished").Where(finish => finish != "4").ToList();
            if (finishes.Count > 0 && !finishes.Contains(Str(flat["finish_id"])))
                return false;

            if (!InList(request, "building_done", Str(building["done_year"])))
                return false;
            var done = request.Text("building_done_q");
            if (done == "done" && Str(building["completion_type"]) != "Сдан")
                return false;
            if (int.TryParse(done, out var doneYear) && (Long(building["done_year"]) ?? 0) > doneYear)
                return false;
            var keys = (request.Text("date_keys") ?? string.Empty).Split('-');
            if (keys.Length == 2 && int.TryParse(keys[0], out var keysYear) && int.TryParse(keys[1], out var keysQuarter)
                && (Long(building["keys_year"]) * 10 + Long(building["keys_quarter"])) > keysYear * 10 + keysQuarter)
                return false;

            var advantages = (complex["advantages"] as JsonArray ?? new JsonArray()).Select(Str)
                .Concat((flat["advantages_flat"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(advantage => Str(advantage["id"])));
            if (Values(request, "advantages").Except(advantages).Any())
                return false;
            if (Flag(request, "building_military_mortgage_present") && !Bool(complex["military_mortgage"])
                || Flag(request, "building_subsidy_present") && !Bool(complex["subsidy"])
                || Flag(request, "building_is_elite") && !Bool(complex["elite"])
                || Flag(request, "business") && !Bool(complex["business"]))
                return false;
            if (Flag(request, "withParkings") && !all.Any(other => other.Complex == complex && other.Type == "parking"))
                return false;
            if (Flag(request, "car_lift") && !Bool(flat["car_lift"]) || Flag(request, "family_parking") && !Bool(flat["family"]))
                return false;
            var parkingTypes = new[] { ("land", "land"), ("underground", "underground"), ("divided", "divided") }
                .Where(type => Flag(request, type.Item1)).Select(type => type.Item2).ToList();
            if (parkingTypes.Count > 0 && !parkingTypes.Contains(Str(flat["parking_type"])))
                return false;
            var garageSection = request.Text("garage_section");
            // The garage screen sends the section as the parking answer names it ("Секция A").
            if (!string.IsNullOrEmpty(garageSection) && Str(flat["garage_section"]) != garageSection
                && $"Секция {Str(flat["garage_section"]) ?? "1"}" != garageSection)
                return false;

            var subwayDistance = request.Decimal("object_subway_distance") ?? 0;
            if (subwayDistance > 0 && (Long(complex["subway_distance"]) == null || Dbl(complex["subway_distance"]) > subwayDistance))
                return false;
            var movement = request.Text("object_movement_type");
            if (!string.IsNullOrEmpty(movement) && MovementName(complex) != movement)
                return false;
            var location = request.Text("location");
            if (!string.IsNullOrEmpty(location) && Str(complex["location_id"]) != location)
                return false;
            var radius = request.Decimal("radius") ?? 0;
            if (radius > 0 && request.Decimal("latitude") is double latitude && request.Decimal("longitude") is double longitude
                && Distance(latitude, longitude, Dbl(complex["lat"]), Dbl(complex["lon"])) > radius)
                return false;
            if (request.Body["selectMap"] is JsonArray areas && areas.Count > 0 && !areas.OfType<JsonObject>().Any(area =>
                    area["bounds"] is JsonObject bounds
                    && Dbl(complex["lat"]) <= Dbl(bounds["north"]) && Dbl(complex["lat"]) >= Dbl(bounds["south"])
                    && Dbl(complex["lon"]) <= Dbl(bounds["east"]) && Dbl(complex["lon"]) >= Dbl(bounds["west"])))
                return false;

            var offer = request.Number("offer");
            if (offer != null && !InArray(complex["offers"], offer.Value))
                return false;
            var program = request.Number("program");
            var mortgage = Flag(request, "mortgage");
            if (mortgage || program != null)
            {
                var offers = Offers(api, unit, mortgage ? request.Body : new JsonObject()).ToList();
                if (offers.Count == 0 || program != null && !offers.Any(candidate => Long(candidate.Program["id"]) == program))
                    return false;
            }
            return true;
        }

        private static IEnumerable<Unit> Units(Api api)
        {
            var buildings = api.Table("buildings").OfType<JsonObject>().ToDictionary(building => Long(building["id"]) ?? 0);
            var complexes = api.Table("complexes").OfType<JsonObject>().ToDictionary(complex => Long(complex["id"]) ?? 0);
            foreach (var flat in api.Table("flats").OfType<JsonObject>())
            {
                if (!buildings.TryGetValue(Long(flat["building_id"]) ?? 0, out var building)
                    || !complexes.TryGetValue(Long(building["complex_id"]) ?? 0, out var complex))
                    continue;
                yield return new Unit { Flat = flat, Building = building, Complex = complex };
            }
        }

        /// <summary>
        /// Sorts by the request's "sort" (totalcost, area_all, floor, date_completion, title) and "sortd";
        /// without one, in seed order.
        /// </summary>
        private static IEnumerable<Unit> Sort(IEnumerable<Unit> units, ApiRequest request)
        {
            var descending = string.Equals(request.Text("sortd"), "desc", StringComparison.OrdinalIgnoreCase);
            Func<Unit, IComparable> key = SortKey(request) switch
            {
                "totalcost" => unit => unit.Cost,
                "areaall" => unit => unit.Area,
                "floor" => unit => unit.Floor,
                "datecompletion" => unit => DoneOrder(unit.Building),
                "title" => unit => $"{Str(unit.Complex["title"])} {Str(unit.Building["title"])} {Str(unit.Flat["number"]),6}",
                _ => null
            };
            if (key == null)
                return units;
            return descending ? units.OrderByDescending(key).ThenBy(unit => unit.Id) : units.OrderBy(key).ThenBy(unit => unit.Id);
        }

        private static IEnumerable<IGrouping<JsonObject, Unit>> SortGroups(IEnumerable<IGrouping<JsonObject, Unit>> groups, ApiRequest request)
        {
            var descending = string.Equals(request.Text("sortd"), "desc", StringComparison.OrdinalIgnoreCase);
            Func<IGrouping<JsonObject, Unit>, IComparable> key = SortKey(request) switch
            {
                "totalcost" => group => group.Min(unit => unit.Cost),
                "areaall" => group => group.Min(unit => unit.Area),
                "floor" => group => group.Min(unit => unit.Floor),
                "datecompletion" => group => group.Min(unit => DoneOrder(unit.Building)),
                "title" => group => Str(group.Key["title"]),
                _ => null
            };
            if (key == null)
                return groups;
            return descending ? groups.OrderByDescending(key) : groups.OrderBy(key);
        }

        private static string SortKey(ApiRequest request) => (request.Text("sort") ?? string.Empty).Replace("_", string.Empty).ToLowerInvariant();

        private static IEnumerable<T> Page<T>(IEnumerable<T> items, int offset, int limit)
            => items.Skip(Math.Max(offset, 0)).Take(limit > 0 ? limit : int.MaxValue);

        /// <summary>
        /// Sections, then entrances, then what the shape gives for the units of one entrance; null
        /// buildings when nothing matches.
        /// </summary>
        private static JsonObject Entrances(List<Unit> matched, ApiRequest request, Func<string, string, List<Unit>, JsonNode> entrance)
        {
            if (matched.Count == 0)
                return new JsonObject { ["buildings"] = null };
            var sections = new JsonObject();
            foreach (var section in matched.GroupBy(unit => Str(unit.Flat["section"]) ?? "1").OrderBy(section => section.Key, StringComparer.Ordinal))
            {
                var entrances = new JsonObject();
                foreach (var group in section.GroupBy(unit => Str(unit.Flat["entrance"]) ?? "1").OrderBy(group => group.Key, StringComparer.Ordinal))
                    entrances[group.Key] = entrance(section.Key, group.Key, group.ToList());
                sections[section.Key] = entrances;
            }
            return new JsonObject { ["buildings"] = sections };
        }

        #endregion

        #region Rows and cards

        private static JsonObject ComplexRow(ApiRequest request, JsonObject complex, List<Unit> units)
        {
            var photo = (complex["photos"] as JsonArray)?.FirstOrDefault();
            var dones = units.Select(unit => unit.Building).Distinct().OrderBy(DoneOrder).ToList();
            return new JsonObject
            {
                ["id"] = Str(complex["id"]),
                ["dev_header"] = Str(complex["dev_header"]),
                ["title"] = Str(complex["title"]),
                ["image"] = photo == null ? null : FileUrl(request, Str(photo)),
                ["area_name"] = Str(complex["area_name"]),
                ["subway_color"] = Str(complex["subway_color"]),
                ["subway_color_hex"] = Str(complex["subway_color_hex"]),
                ["subway_station_name"] = Str(complex["subway_station_name"]),
                ["subway_distance"] = Str(complex["subway_distance"]),
                ["movement_item"] = complex["subway_distance"] == null ? null : "мин.",
                ["movement_type_name"] = MovementName(complex),
                ["cnt"] = units.Count,
                ["cost_max"] = units.Max(unit => unit.Cost),
                ["cost_min"] = units.Min(unit => unit.Cost),
                ["price_max"] = units.Max(MeterCost),
                ["price_min"] = units.Min(MeterCost),
                ["area_all_max"] = units.Max(unit => unit.Area),
                ["area_all_min"] = units.Min(unit => unit.Area),
                ["date_completion_min"] = DoneText(dones.First()),
                ["date_completion_max"] = DoneText(dones.Last()),
                ["completion_type"] = dones.All(building => Str(building["completion_type"]) == "Сдан") ? "Сдан" : "Строится",
                ["view_count"] = Long(complex["view_count"])
            };
        }

        private static JsonObject Block(List<Unit> units)
        {
            var building = units[0].Building;
            var complex = units[0].Complex;
            return new JsonObject
            {
                ["new_object_id"] = Str(complex["id"]),
                ["dev_header"] = Str(complex["dev_header"]),
                ["obj_title"] = Str(complex["title"]),
                ["obj_area_name"] = Str(complex["area_name"]),
                ["obj_subway_station_name"] = Str(complex["subway_station_name"]),
                ["obj_subway_distance"] = Str(complex["subway_distance"]),
                ["obj_movement_item"] = complex["subway_distance"] == null ? null : "мин.",
                ["obj_movement_type_name"] = MovementName(complex),
                ["cnt"] = units.Count.ToString(Invariant),
                ["cost_max"] = units.Max(unit => unit.Cost),
                ["cost_min"] = units.Min(unit => unit.Cost),
                ["price_max"] = units.Max(MeterCost),
                ["price_min"] = units.Min(MeterCost),
                ["area_all_max"] = units.Max(unit => unit.Area),
                ["area_all_min"] = units.Min(unit => unit.Area),
                ["date_completion"] = DoneText(building),
                ["completion_type"] = Str(building["completion_type"]),
                ["completion_type_short"] = Str(building["completion_type"]) == "Сдан" ? "сдан" : "стр.",
                ["title"] = Str(building["title"]),
                ["title_short"] = Str(building["title_short"]),
                ["flats"] = RoomGroups(units)
            };
        }

        private static JsonObject CommercialBlock(List<Unit> units)
        {
            var building = units[0].Building;
            var complex = units[0].Complex;
            return new JsonObject
            {
                ["title"] = Str(building["title"]),
                ["obj_title"] = Str(complex["title"]),
                ["area"] = Str(complex["area_name"]),
                ["subway_station"] = Str(complex["subway_station_name"]),
                ["subway_distance"] = Str(complex["subway_distance"]),
                ["movement_item"] = complex["subway_distance"] == null ? null : "мин.",
                ["movement_type"] = MovementName(complex),
                ["cnt"] = units.Count.ToString(Invariant),
                ["cost_max"] = units.Max(unit => unit.Cost),
                ["cost_min"] = units.Min(unit => unit.Cost),
                ["area_all_max"] = units.Max(unit => unit.Area),
                ["area_all_min"] = units.Min(unit => unit.Area),
                ["date_completion"] = DoneText(building),
                ["completion_type"] = Str(building["completion_type"]),
                ["dev_header"] = Str(complex["dev_header"]),
                ["flats"] = RoomGroups(units)
            };
        }

        /// <summary>
        /// Every room group is present; an empty one has "cnt" "0" and null bounds.
        /// </summary>
        private static JsonObject RoomGroups(List<Unit> units)
        {
            var groups = new JsonObject();
            foreach (var key in new[] { "studio", "1", "2", "3", "4", "4p" })
            {
                var group = units.Where(unit => RoomGroup(unit) == key).ToList();
                groups[key] = new JsonObject
                {
                    ["cnt"] = group.Count.ToString(Invariant),
                    ["cost_max"] = group.Count == 0 ? null : group.Max(unit => unit.Cost),
                    ["cost_min"] = group.Count == 0 ? null : group.Min(unit => unit.Cost),
                    ["price_max"] = group.Count == 0 ? null : group.Max(MeterCost),
                    ["price_min"] = group.Count == 0 ? null : group.Min(MeterCost),
                    ["area_all_max"] = group.Count == 0 ? null : group.Max(unit => unit.Area),
                    ["area_all_min"] = group.Count == 0 ? null : group.Min(unit => unit.Area)
                };
            }
            return groups;
        }

        private static JsonObject FlatRow(Api api, ApiRequest request, Unit unit)
        {
            return StatusFields(api, unit, new JsonObject
            {
                ["id"] = unit.Id.ToString(Invariant),
                ["flat_image"] = FileUrl(request, Str(unit.Flat["image"])),
                ["floor_image"] = FileUrl(request, Str(unit.Flat["floor_image"])),
                ["case_title"] = Str(unit.Building["title"]),
                ["object_title"] = Str(unit.Complex["title"]),
                ["entrance"] = Str(unit.Flat["entrance"]),
                ["studio"] = Bool(unit.Flat["studio"]),
                ["num_rooms"] = Str(unit.Flat["num_rooms"]),
                ["number"] = Str(unit.Flat["number"]),
                ["floor"] = unit.Floor.ToString(Invariant),
                ["floors"] = Str(unit.Building["floors"]),
                ["totalcost"] = Str(unit.Flat["totalcost"]),
                ["totalcost_base"] = Str(unit.Flat["totalcost_base"]),
                ["area"] = Str(unit.Complex["area_name"]),
                ["subway"] = Str(unit.Complex["subway_station_name"]),
                ["address"] = Str(unit.Complex["address"]),
                ["latitude"] = Str(unit.Complex["lat"]),
                ["longitude"] = Str(unit.Complex["lon"]),
                ["area_all"] = Str(unit.Flat["area_all"]),
                ["area_living"] = Str(unit.Flat["area_living"]),
                ["area_kitchen"] = Str(unit.Flat["area_kitchen"]),
                ["area_hall"] = Str(unit.Flat["area_hall"]),
                ["date_completion"] = DoneText(unit.Building),
                ["completion_type"] = Str(unit.Building["completion_type"])
            });
        }

        private static JsonObject ParkingRow(Api api, ApiRequest request, Unit unit)
        {
            return StatusFields(api, unit, new JsonObject
            {
                ["id"] = unit.Id,
                ["flat_image"] = FileUrl(request, Str(unit.Flat["image"])),
                ["floor_image"] = FileUrl(request, Str(unit.Flat["floor_image"])),
                ["section"] = Str(unit.Flat["section"]),
                ["garage_section"] = Str(unit.Flat["garage_section"]),
                ["case_title"] = Str(unit.Building["title"]),
                ["object_title"] = Str(unit.Complex["title"]),
                ["number"] = Str(unit.Flat["number"]),
                ["floor"] = unit.Floor.ToString(Invariant),
                ["floors"] = Str(unit.Building["floors"]),
                ["totalcost"] = Str(unit.Flat["totalcost"]),
                ["totalcost_base"] = Str(unit.Flat["totalcost_base"]),
                ["area_all"] = Str(unit.Flat["area_all"]),
                ["area"] = Str(unit.Complex["area_name"]),
                ["subway"] = Str(unit.Complex["subway_station_name"]),
                ["address"] = Str(unit.Complex["address"]),
                ["latitude"] = Str(unit.Complex["lat"]),
                ["longitude"] = Str(unit.Complex["lon"]),
                ["date_completion"] = DoneText(unit.Building),
                ["completion_type"] = Str(unit.Building["completion_type"]),
                ["car_lift"] = Bool(unit.Flat["car_lift"]),
                ["car_lift_price"] = Str(unit.Flat["car_lift_price"]),
                ["has_commission"] = Bool(unit.Flat["has_commission"])
            });
        }

        /// <summary>
        /// A garage group's prices, which the app shows in thousands of roubles ("1 500 тыс.руб").
        /// </summary>
        private static JsonObject InThousands(JsonObject row)
        {
            foreach (var name in new[] { "totalcost", "totalcost_base" })
                row[name] = (Dbl(row[name]) / 1000).ToString(Invariant);
            return row;
        }

        private static JsonObject FloorCell(Api api, ApiRequest request, Unit unit)
        {
            return StatusFields(api, unit, new JsonObject
            {
                ["id"] = unit.Id.ToString(Invariant),
                ["num_rooms"] = RoomsText(unit),
                ["area_all"] = unit.Area,
                ["totalcost"] = unit.Cost,
                ["totalcost_base"] = Dbl(unit.Flat["totalcost_base"]),
                ["number"] = Str(unit.Flat["number"]),
                ["image"] = FileUrl(request, Str(unit.Flat["image"]))
            });
        }

        private static JsonObject RecentFlat(Api api, ApiRequest request, Unit unit)
        {
            return StatusFields(api, unit, new JsonObject
            {
                ["id"] = unit.Id.ToString(Invariant),
                ["building_id"] = Str(unit.Building["id"]),
                ["building_title"] = Str(unit.Building["title"]),
                ["object_id"] = Str(unit.Complex["id"]),
                ["object_title"] = Str(unit.Complex["title"]),
                ["dev_header"] = Str(unit.Complex["dev_header"]),
                ["entrance"] = Str(unit.Flat["entrance"]),
                ["floor"] = unit.Floor,
                ["floors"] = Str(unit.Building["floors"]),
                ["studio"] = Bool(unit.Flat["studio"]),
                ["num_rooms"] = Rooms(unit.Flat),
                ["totalcost"] = unit.Cost,
                ["number"] = Str(unit.Flat["number"]),
                ["totalcost_base"] = Dbl(unit.Flat["totalcost_base"]),
                ["area_all"] = unit.Area,
                ["date_completion"] = DoneText(unit.Building),
                ["completion_type"] = Str(unit.Building["completion_type"]),
                ["image"] = FileUrl(request, Str(unit.Flat["image"])),
                ["floor_image"] = FileUrl(request, Str(unit.Flat["floor_image"]))
            });
        }

        /// <summary>
        /// The card of a flat, premises, parking place or storage; the mortgage filter picks its
        /// top offers.
        /// </summary>
        private static JsonObject UnitCard(Api api, ApiRequest request, Unit unit, JsonObject mortgageFilter)
        {
            var flat = unit.Flat;
            var commission = Commission(api, unit.Complex, unit.Type == "commercial", null);
            var presentation = (unit.Complex["commercial_presentations"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault();
            var card = StatusFields(api, unit, new JsonObject
            {
                ["id"] = unit.Id.ToString(Invariant),
                ["building_id"] = Str(unit.Building["id"]),
                ["building_title"] = Str(unit.Building["title"]),
                ["object_id"] = Long(unit.Complex["id"]),
                ["entrance"] = Str(flat["entrance"]),
                ["floor"] = unit.Floor.ToString(Invariant),
                ["number"] = Str(flat["number"]),
                ["floors"] = Str(unit.Building["floors"]),
                ["totalcost"] = Str(flat["totalcost"]),
                ["totalcost_base"] = Str(flat["totalcost_base"]),
                ["commision"] = commission == null ? null : (unit.Cost * Dbl(commission["percent_from"]) / 100).ToString("0", Invariant),
                ["area"] = Str(unit.Complex["area_name"]),
                ["subway"] = Str(unit.Complex["subway_station_name"]),
                ["address"] = Str(unit.Complex["address"]),
                ["area_all"] = Str(flat["area_all"]),
                ["area_living"] = Str(flat["area_living"]),
                ["area_kitchen"] = Str(flat["area_kitchen"]),
                ["area_hall"] = Str(flat["area_hall"]),
                ["ceiling_height"] = Str(flat["ceiling_height"]),
                ["ceiling_height_from"] = Str(flat["ceiling_height"]),
                ["ceiling_height_to"] = Str(flat["ceiling_height"]),
                ["balcony"] = Str(flat["balcony"]),
                ["finished"] = FinishName(api, flat),
                ["osi"] = null,
                ["image"] = FileUrl(request, Str(flat["image"])),
                ["images"] = Urls(request, new JsonArray(Str(flat["image"]), Str(flat["floor_image"]))),
                ["floor_image"] = FileUrl(request, Str(flat["floor_image"])),
                ["view_window"] = Str(flat["view_window"]),
                ["latitude"] = Str(unit.Complex["lat"]),
                ["longitude"] = Str(unit.Complex["lon"]),
                ["object_title"] = Str(unit.Complex["title"]),
                ["isEBooking"] = Bool(flat["isEBooking"]),
                ["completion_type"] = Str(unit.Building["completion_type"]),
                ["parking_type"] = ParkingTypeName(flat),
                ["car_lift"] = Bool(flat["car_lift"]),
                ["car_lift_price"] = Str(flat["car_lift_price"]),
                ["num_rooms"] = Rooms(flat),
                ["dev_header"] = Str(unit.Complex["dev_header"]),
                ["building_presentation"] = Str(unit.Building["presentation"]) == null ? null : FileUrl(request, Str(unit.Building["presentation"])),
                ["presentation"] = unit.Type != "commercial" || presentation == null ? null : FileUrl(request, Str(presentation["file"])),
                ["advantages_flat"] = flat["advantages_flat"]?.DeepClone() ?? new JsonArray(),
                ["advantages"] = AdvantageNames(api, unit.Complex),
                ["date_keys"] = $"{Long(unit.Building["keys_quarter"])} кв. {Long(unit.Building["keys_year"])}",
                ["date_keys_info"] = $"Передача ключей: {Long(unit.Building["keys_quarter"])} кв. {Long(unit.Building["keys_year"])}",
                ["mortgage"] = unit.Type == "flat" ? TopOffers(api, request, unit, mortgageFilter) : new JsonArray(),
                ["has_commission"] = Bool(flat["has_commission"]),
                ["has_finish_additional_order"] = HasFinishOrder(unit)
            });
            card["status_id"] = Long(flat["status_id"]);
            return card;
        }

        /// <summary>
        /// The card of a complex for one kind of unit: its buildings that have such units, their
        /// count on sale and lowest cost.
        /// </summary>
        private static JsonObject ObjectCard(Api api, ApiRequest request, long? objectId, string kind, JsonObject filters)
        {
            var complex = ComplexOf(api, objectId);
            var units = Units(api).Where(unit => unit.Complex == complex && unit.Type == kind).ToList();
            var onSale = units.Where(unit => Long(unit.Flat["status_id"]) != SoldStatus).ToList();
            var buildings = units.Select(unit => unit.Building).Distinct().ToList();
            var all = BuildingsOf(api, complex).ToList();
            var cheapest = onSale.OrderBy(unit => unit.Cost).FirstOrDefault();
            var presentations = new JsonObject();
            foreach (var presentation in (complex["presentations"] as JsonObject ?? new JsonObject()))
                presentations[presentation.Key] = FileUrl(request, Str(presentation.Value));
            // A building's own presentation is looked up by the building's id.
            foreach (var building in all.Where(building => Str(building["presentation"]) != null))
                presentations[Str(building["id"])] = FileUrl(request, Str(building["presentation"]));
            var buildingsObject = new JsonObject();
            foreach (var building in buildings)
                buildingsObject[Str(building["id"])] = new JsonObject
                {
                    ["id"] = Long(building["id"]),
                    ["title"] = Str(building["title"]),
                    ["completion_type"] = Str(building["completion_type"])
                };
            return new JsonObject
            {
                ["id"] = Long(complex["id"]),
                ["dev_header"] = Str(complex["dev_header"]),
                ["title"] = Str(complex["title"]),
                ["area_name"] = Str(complex["area_name"]),
                ["address"] = Str(complex["address"]),
                ["subway_station_name"] = Str(complex["subway_station_name"]),
                ["cnt"] = onSale.Count.ToString(Invariant),
                ["completion_type"] = all.All(building => Str(building["completion_type"]) == "Сдан") ? "Сдан" : "Строится",
                ["has_panorama"] = Bool(complex["has_panorama"]),
                ["panoramas"] = Str(complex["panoramas"]),
                ["has_finished"] = complex["finish"] is JsonObject,
                ["technical_description"] = Str(complex["technical_description"]),
                ["technical_description_arr"] = buildings.FirstOrDefault()?["tech"]?.DeepClone() ?? new JsonArray(),
                ["lat"] = Dbl(complex["lat"]),
                ["lon"] = Dbl(complex["lon"]),
                ["price_min"] = cheapest?.Cost,
                ["presentations"] = presentations,
                ["photos"] = new JsonArray((complex["photos"] as JsonArray ?? new JsonArray())
                    .Select(photo => (JsonNode)new JsonObject { ["image"] = FileUrl(request, Str(photo)) }).ToArray()),
                ["buildings"] = buildingsObject,
                ["advantages"] = AdvantageNames(api, complex),
                ["has_web_cam"] = (complex["webcams"] as JsonArray)?.Count > 0,
                ["has_constructions"] = all.Any(building => (building["constructions"] as JsonArray)?.Count > 0),
                ["mortgage"] = kind == "flat" && cheapest != null ? TopOffers(api, request, cheapest, filters) : new JsonArray()
            };
        }

        private static JsonObject StatusFields(Api api, Unit unit, JsonObject row)
        {
            var status = api.Table("statuses").OfType<JsonObject>().FirstOrDefault(item => Long(item["id"]) == Long(unit.Flat["status_id"]));
            row["status_id"] = Str(unit.Flat["status_id"]);
            row["status"] = Str(status?["title"]);
            row["status_color_rgb"] = Str(status?["color"]);
            return row;
        }

        private static JsonObject Finishings(ApiRequest request, JsonObject finish)
        {
            return new JsonObject
            {
                ["description"] = Str(finish["description"]),
                ["descriptions"] = finish["descriptions"]?.DeepClone() ?? new JsonArray(),
                ["finishings"] = new JsonArray((finish["finishings"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                    .Select(finishing => (JsonNode)new JsonObject
                    {
                        ["title"] = Str(finishing["title"]),
                        ["photo"] = FileUrl(request, Str(finishing["photo"]))
                    }).ToArray())
            };
        }

        /// <summary>
        /// A finish can be ordered for unfinished flats of buildings that offer it.
        /// </summary>
        private static bool HasFinishOrder(Unit unit)
            => unit.Type == "flat" && unit.Building["finish_order"] is JsonObject && Long(unit.Flat["finish_id"]) == 1;

        #endregion

        #region Dictionaries

        private static JsonObject Directories(Api api) => api.Data["search_directories"] as JsonObject ?? new JsonObject();

        /// <summary>
        /// One dictionary of the search filter by its type; "mortgage_min_max" and "svg" are worked
        /// out from the seed.
        /// </summary>
        private static JsonNode SearchDirectory(Api api, ApiRequest request)
        {
            var type = request.Required("Type");
            switch (type)
            {
                case "advantages":
                    return ((JsonObject)Directories(api)["advantages"])[request.Text("IsCommercial") == "true" ? "commercial" : "new"];
                case "mortgage_min_max":
                    return MortgageMinMax(api);
                case "svg":
                    return SvgOverlays(api, request);
                default:
                    return Directories(api)[type] ?? throw new ApiError(404, $"Справочник {type} не найден");
            }
        }

        private static JsonObject Autocompletion(Api api, ApiRequest request)
        {
            var phrase = (request.Text("Phrase") ?? string.Empty).Trim();
            var cityId = request.Number("CityId") ?? 0;
            var commercial = request.Text("IsCommercial") == "true";
            bool Fits(string name) => name != null && name.IndexOf(phrase, StringComparison.OrdinalIgnoreCase) >= 0;
            var complexes = api.Table("complexes").OfType<JsonObject>()
                .Where(complex => cityId == 0 || Long(complex["city_id"]) == cityId)
                .Where(complex => !commercial || Units(api).Any(unit => unit.Complex == complex && unit.Type == "commercial"))
                .ToList();
            JsonArray Items(IEnumerable<(long? Id, string Name)> items) => new JsonArray(items
                .Where(item => item.Id != null && Fits(item.Name))
                .GroupBy(item => item.Id).Select(group => group.First())
                .Select(item => (JsonNode)new JsonObject { ["id"] = item.Id, ["name"] = item.Name }).ToArray());
            return new JsonObject
            {
                ["objects"] = Items(complexes.Select(complex => (Long(complex["id"]), Str(complex["title"])))),
                ["areas"] = Items(api.Table("areas").OfType<JsonObject>()
                    .Where(area => cityId == 0 || Long(area["city_id"]) == cityId)
                    .Select(area => (Long(area["id"]), Str(area["name"])))),
                ["metros"] = Items(complexes.Select(complex => (Long(complex["metro_id"]), Str(complex["subway_station_name"])))),
                ["developers"] = Items(complexes.Select(complex => (Long(complex["developer_id"]), Str(complex["dev_header"]))))
            };
        }

        private static JsonNode SvgOverlays(Api api, ApiRequest request)
        {
            var xml = new StringBuilder("<objects>");
            foreach (var complex in api.Table("complexes").OfType<JsonObject>().Where(complex => complex["svg"] is JsonObject))
            {
                var svg = (JsonObject)complex["svg"];
                xml.Append("<object>")
                    .Append($"<object_id>{Long(complex["id"])}</object_id>")
                    .Append($"<file>{System.Security.SecurityElement.Escape(FileUrl(request, Str(svg["file"])))}</file>");
                foreach (var corner in new[] { "tl_lng", "tl_lat", "bl_lng", "bl_lat", "tr_lng", "tr_lat" })
                    xml.Append($"<{corner}>{Dbl(svg[corner]).ToString(Invariant)}</{corner}>");
                xml.Append("</object>");
            }
            return xml.Append("</objects>").ToString();
        }

        private static JsonArray AdvantageNames(Api api, JsonObject complex)
        {
            var names = (JsonObject)((JsonObject)Directories(api)["advantages"])["new"];
            return new JsonArray((complex["advantages"] as JsonArray ?? new JsonArray())
                .Select(key => (JsonNode)(Str(names[Str(key)]) ?? Str(key))).ToArray());
        }

        private static string FinishName(Api api, JsonObject flat)
            => Str(((JsonObject)Directories(api)["finishings"])[Str(flat["finish_id"]) ?? string.Empty]);

        #endregion

        #region Mortgage

        private sealed class Offer
        {
            public JsonObject Program;
            public JsonObject Bank;
            public double DownPayment;
            public int Period;
            public double Monthly;
            public double Total;
        }

        /// <summary>
        /// The programs that lend on the unit's cost under the filter (down_payment, period, rate,
        /// monthly_payment, bank / bank_ids / bank_id, mortgage_type), with the annuity payment.
        /// Without a down payment or period a program's smallest down payment and longest period
        /// apply.
        /// </summary>
        private static IEnumerable<Offer> Offers(Api api, Unit unit, JsonObject filter)
        {
            filter = filter ?? new JsonObject();
            var cost = unit.Cost;
            var banks = Numbers(filter["bank"]).Concat(Numbers(filter["bank_ids"])).Concat(Numbers(filter["bank_id"])).ToList();
            var types = (filter["mortgage_type"] as JsonArray ?? new JsonArray()).Select(Str).ToList();
            foreach (var program in api.Table("mortgage_programs").OfType<JsonObject>())
            {
                var bankId = Long(program["bank_id"]) ?? 0;
                if (banks.Count > 0 && !banks.Contains(bankId) || types.Count > 0 && !types.Contains(Str(program["program_type"])))
                    continue;
                if (Str(program["program_type"]) == "military" && !Bool(unit.Complex["military_mortgage"]))
                    continue;
                var rate = Dbl(program["rate"]);
                if (filter["rate"] != null && rate > Dbl(filter["rate"]))
                    continue;
                var minDownPayment = Math.Ceiling(cost * Dbl(program["min_down_payment"]) / 100);
                var downPayment = filter["down_payment"] != null ? Dbl(filter["down_payment"]) : minDownPayment;
                var period = filter["period"] != null ? (int)Dbl(filter["period"]) : (int)(Long(program["max_period"]) ?? 0);
                if (downPayment < minDownPayment || downPayment >= cost || period < Long(program["min_period"]) || period > Long(program["max_period"]))
                    continue;
                var monthlyRate = rate / 1200;
                var monthly = Math.Round((cost - downPayment) * monthlyRate / (1 - Math.Pow(1 + monthlyRate, -period)));
                if (filter["monthly_payment"] != null && monthly > Dbl(filter["monthly_payment"]))
                    continue;
                yield return new Offer
                {
                    Program = program,
                    Bank = api.Table("mortgage_banks").OfType<JsonObject>().FirstOrDefault(bank => Long(bank["id"]) == bankId),
                    DownPayment = downPayment,
                    Period = period,
                    Monthly = monthly,
                    Total = monthly * period
                };
            }
        }

        private static JsonArray TopOffers(Api api, ApiRequest request, Unit unit, JsonObject filter)
        {
            return new JsonArray(Offers(api, unit, filter).OrderBy(offer => Dbl(offer.Program["rate"])).Take(3)
                .Select(offer => (JsonNode)new JsonObject
                {
                    ["id"] = Long(offer.Program["id"]),
                    ["bank_id"] = Long(offer.Bank?["id"]),
                    ["bank_name"] = Str(offer.Bank?["name"]),
                    ["bank_logo"] = FileUrl(request, Str(offer.Bank?["logo"])),
                    ["program_name"] = Str(offer.Program["program_name"]),
                    ["first_pay"] = offer.DownPayment.ToString("0", Invariant),
                    ["min_rate"] = Dbl(offer.Program["rate"]),
                    ["period"] = offer.Period
                }).ToArray());
        }

        /// <summary>
        /// Offers for a flat, or for the cheapest flat on sale in a building, grouped by bank; with
        /// bankOnly, the one bank's programs. A PDF of the offers is made for sharing.
        /// </summary>
        private static JsonObject MortgageOffers(Api api, ApiRequest request, FileStore store, bool bankOnly)
        {
            Unit unit;
            if (request.Number("flat_id") != null)
                unit = UnitOf(api, request.Number("flat_id"), "flat", "Квартира не найдена");
            else
            {
                var building = BuildingOf(api, request.Number("building_id"));
                unit = Units(api).Where(item => item.Building == building && item.Type == "flat" && Long(item.Flat["status_id"]) != SoldStatus)
                    .OrderBy(item => item.Cost).FirstOrDefault() ?? throw new ApiError(404, "В корпусе нет квартир в продаже");
            }
            if (bankOnly && request.Number("bank_id") == null)
                throw new ApiError(400, "Не передан параметр bank_id");

            var offers = Offers(api, unit, request.Body)
                .Where(offer => !bankOnly || Long(offer.Bank?["id"]) == request.Number("bank_id")).ToList();
            var descending = string.Equals(request.Text("sortd"), "desc", StringComparison.OrdinalIgnoreCase);
            Func<Offer, double> key = request.Text("sort") switch
            {
                "payment" => offer => offer.Monthly,
                "cost" => offer => offer.Total,
                _ => offer => Dbl(offer.Program["rate"])
            };
            offers = (descending ? offers.OrderByDescending(key) : offers.OrderBy(key)).ToList();

            var pdfName = $"mortgage_{unit.Id}_{(bankOnly ? request.Number("bank_id") : 0)}.pdf";
            store.Files[pdfName] = Pdf($"Ипотека: {UnitTitle(unit)}", offers.Select(offer =>
                $"{Str(offer.Bank?["name"])}, {Str(offer.Program["program_name"])}: {Dbl(offer.Program["rate"]).ToString(Invariant)}%, " +
                $"взнос {offer.DownPayment:0} руб., {offer.Period} мес., платёж {offer.Monthly:0} руб."));

            var result = new JsonObject
            {
                ["down_payment"] = request.Number("down_payment") ?? (long?)offers.Select(offer => offer.DownPayment).DefaultIfEmpty().Min(),
                ["period"] = request.Number("period") ?? (long?)offers.Select(offer => offer.Period).DefaultIfEmpty().Max(),
                ["pdf"] = FileUrl(request, pdfName)
            };

            JsonObject Term(Offer offer, bool withBank)
            {
                var term = new JsonObject
                {
                    ["id"] = Long(offer.Program["id"]),
                    ["program_name"] = Str(offer.Program["program_name"]),
                    ["description"] = Str(offer.Program["description"]),
                    ["program_type"] = Str(offer.Program["program_type"]),
                    ["min_rate"] = Dbl(offer.Program["rate"]),
                    ["period"] = offer.Period,
                    ["mortgage_pay"] = (long)offer.Total,
                    ["monthly_payment"] = (long)offer.Monthly
                };
                if (withBank)
                {
                    term["bank_id"] = Long(offer.Bank?["id"]);
                    term["bank_name"] = Str(offer.Bank?["name"]);
                    term["bank_logo"] = FileUrl(request, Str(offer.Bank?["logo"]));
                }
                return term;
            }

            if (bankOnly)
            {
                result["terms"] = new JsonArray(offers.Select(offer => (JsonNode)Term(offer, true)).ToArray());
                return result;
            }

            result["banks"] = new JsonArray(offers.GroupBy(offer => offer.Bank).Where(group => group.Key != null)
                .Select(group => (JsonNode)new JsonObject
                {
                    ["id"] = Long(group.Key["id"]),
                    ["bank_id"] = Long(group.Key["id"]),
                    ["name"] = Str(group.Key["name"]),
                    ["logo"] = FileUrl(request, Str(group.Key["logo"])),
                    ["programs_min_pay"] = (long)group.Min(offer => offer.Monthly),
                    ["programs_min_cost"] = (long)group.Min(offer => offer.Total),
                    ["programs_min_rate"] = group.Min(offer => Dbl(offer.Program["rate"])),
                    ["terms"] = new JsonArray(group.Select(offer => (JsonNode)Term(offer, false)).ToArray())
                }).ToArray());
            return result;
        }

        /// <summary>
        /// Slider bounds over the flats on sale and the programs that lend on them.
        /// </summary>
        private static JsonObject MortgageMinMax(Api api)
        {
            var flats = Units(api).Where(unit => unit.Type == "flat" && Long(unit.Flat["status_id"]) != SoldStatus).ToList();
            var offers = flats.SelectMany(unit => Offers(api, unit, null)).ToList();
            var programs = api.Table("mortgage_programs").OfType<JsonObject>().ToList();
            if (offers.Count == 0)
                return new JsonObject();
            return new JsonObject
            {
                ["down_payment_min"] = (long)offers.Min(offer => offer.DownPayment),
                ["down_payment_max"] = (long)(flats.Max(unit => unit.Cost) * 0.9),
                ["monthly_payment_min"] = (long)offers.Min(offer => offer.Monthly),
                ["monthly_payment_max"] = (long)offers.Max(offer => offer.Monthly),
                ["period_min"] = programs.Min(program => Long(program["min_period"])),
                ["period_max"] = programs.Max(program => Long(program["max_period"])),
                ["rate_min"] = programs.Min(program => Dbl(program["rate"])),
                ["rate_max"] = programs.Max(program => Dbl(program["rate"]))
            };
        }

        #endregion

        #region Agent

        private static bool Marked(Api api, string table, ApiRequest request, Unit unit)
            => api.Table(table).OfType<JsonObject>().Any(mark => Str(mark["agent_id"]) == request.AgentId && Long(mark["flat_id"]) == unit.Id);

        private static void Unmark(Api api, string table, ApiRequest request, Unit unit)
        {
            var rows = api.Table(table);
            foreach (var mark in rows.OfType<JsonObject>().Where(mark => Str(mark["agent_id"]) == request.AgentId && Long(mark["flat_id"]) == unit.Id).ToList())
                rows.Remove(mark);
        }

        /// <summary>
        /// The commission row of the complex in force on the day (yyyy-MM-dd, today without one).
        /// </summary>
        private static JsonObject Commission(Api api, JsonObject complex, bool commercial, string date)
        {
            var day = Day(date);
            return api.Table("commissions").OfType<JsonObject>()
                .Where(row => Long(row["complex_id"]) == Long(complex["id"]) && Bool(row["commercial"]) == commercial)
                .Where(row => string.CompareOrdinal(Str(row["date_from"]), day) <= 0)
                .OrderByDescending(row => Str(row["date_from"]), StringComparer.Ordinal)
                .FirstOrDefault();
        }

        private static string Day(string date)
        {
            if (string.IsNullOrEmpty(date))
                return DateTime.Today.ToString("yyyy-MM-dd", Invariant);
            if (!DateTime.TryParseExact(date, "yyyy-MM-dd", Invariant, DateTimeStyles.None, out var day))
                throw new ApiError(400, "Дата должна быть в формате ГГГГ-ММ-ДД");
            return day.ToString("yyyy-MM-dd", Invariant);
        }

        #endregion

        #region Presentations and files

        private static JsonObject GeneratePresentation(Api api, ApiRequest request, FileStore store)
        {
            var units = FlatIds(request, "flat_ids").Select(id => UnitOf(api, id, null, $"Квартира {id} не найдена")).ToList();
            if (units.Count == 0)
                throw new ApiError(400, "Не выбраны квартиры");
            var sections = (request.Body["sections"] as JsonArray ?? new JsonArray()).Select(section => Long(section)).ToList();
            var titles = ((JsonArray)Directories(api)["presentation_sections"]).OfType<JsonObject>()
                .Where(section => sections.Count == 0 ? Bool(section["selected"]) : sections.Contains(Long(section["id"])))
                .Select(section => Str(section["title"])).ToList();
            var title = request.Text("presentation_title") ?? UnitTitle(units[0]);
            var client = request.Text("name");
            var number = ++store.Presentations;
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(client))
                lines.Add($"Для клиента: {client}");
            lines.AddRange(units.Select(unit => $"{UnitTitle(unit)}: {unit.Area.ToString(Invariant)} м², {unit.Cost:0} руб."));
            lines.Add("Разделы: " + string.Join(", ", titles));

            var pdf = $"presentation_{number}.pdf";
            var web = $"presentation_{number}.html";
            store.Files[pdf] = Pdf(title, lines);
            store.Files[web] = Encoding.UTF8.GetBytes(HtmlPage(title, lines));
            var type = request.Text("presentation_type");
            var email = request.Text("email");
            string sent = null;
            if (!string.IsNullOrEmpty(email))
            {
                if (!email.Contains("@"))
                    throw new ApiError(400, "Email указан неверно");
                api.Log.WriteLine($"[server] presentation {number} ({type ?? "pdf"}) sent to {email}");
                sent = $"Презентация отправлена на {email}";
            }
            JsonArray Link(string name) => new JsonArray(new JsonObject
            {
                ["short"] = FileUrl(request, name),
                ["long"] = FileUrl(request, name)
            });
            return new JsonObject
            {
                ["presentation"] = new JsonObject
                {
                    ["send"] = sent,
                    ["file"] = Link(pdf),
                    ["web"] = Link(web)
                }
            };
        }

        /// <summary>
        /// A file by name: one made during the run, or one the seed names (a photo, plan or
        /// document), drawn on request. Files handed out with a token need it as a Bearer header.
        /// </summary>
        private static object GetFile(Api api, ApiRequest request, FileStore store)
        {
            var name = request.Http.Query["name"].ToString();
            if (string.IsNullOrEmpty(name))
                throw new ApiError(400, "Не передан параметр name");
            if (store.Tokens.TryGetValue(name, out var token)
                && request.Http.Headers["Authorization"].ToString() != $"Bearer {token}")
                throw new ApiError(403, "Нет доступа к файлу");
            if (store.Files.TryGetValue(name, out var content))
                return new FileResult(name, content);
            if (!Mentions(api.Data, name))
                throw new ApiError(404, $"Файл {name} не найден");

            switch (Path.GetExtension(name))
            {
                case ".png":
                    return new FileResult(name, Png(name));
                case ".svg":
                    return new FileResult(name, Encoding.UTF8.GetBytes(
                        "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"200\" height=\"120\"><rect x=\"4\" y=\"4\" width=\"192\" height=\"112\" " +
                        "fill=\"#3AAF49\" fill-opacity=\"0.35\" stroke=\"#1B5E20\" stroke-width=\"4\"/></svg>"));
                case ".pdf":
                    var document = api.Table("documents").OfType<JsonObject>().FirstOrDefault(item => Str(item["href"]) == name);
                    var complex = document == null ? null : ComplexOf(api, Long(document["complex_id"]));
                    return new FileResult(name, Pdf(Str(document?["title"]) ?? name,
                        complex == null ? new[] { name } : new[] { ComplexName(complex), Str(complex["dev_header"]), Str(complex["address"]) }));
                default:
                    throw new ApiError(404, $"Файл {name} не найден");
            }
        }

        private static bool Mentions(JsonNode node, string name) => node switch
        {
            JsonObject item => item.Any(property => Mentions(property.Value, name)),
            JsonArray items => items.Any(item => Mentions(item, name)),
            JsonValue value => value.ToString() == name,
            _ => false
        };

        /// <summary>
        /// The address of a file on this server, as the app downloads it.
        /// </summary>
        private static string FileUrl(ApiRequest request, string name)
            => string.IsNullOrEmpty(name) ? null : $"{request.Http.Scheme}://{request.Http.Host}/api/getFile?name={Uri.EscapeDataString(name)}";

        private static JsonArray Urls(ApiRequest request, JsonNode names)
            => new JsonArray((names as JsonArray ?? new JsonArray()).Select(Str).Where(name => name != null)
                .Select(name => (JsonNode)FileUrl(request, name)).ToArray());

        private static string TermsPage(JsonObject complex, JsonObject building)
        {
            var terms = complex["card_terms"] as JsonObject ?? new JsonObject();
            var lines = new List<string> { "Условия бронирования:" };
            lines.AddRange((terms["booking_regulations"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Select(item => $"{Str(item["name"])}: {Str(item["description"])}"));
            lines.Add("Условия сделки:");
            lines.AddRange((terms["dealing_regulations"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Select(item => $"{Str(item["name"])}: {Str(item["description"])}"));
            return HtmlPage($"{ComplexName(complex)}, {Str(building["title"])}", lines);
        }

        /// <summary>
        /// One list of the card terms of the building's complex as a page; its link.
        /// </summary>
        private static string ConditionsPage(Api api, ApiRequest request, FileStore store, string kind, string title, string key)
        {
            var building = BuildingOf(api, request.Number("BuildingId"));
            var complex = ComplexOf(api, Long(building["complex_id"]));
            var lines = new List<string> { $"{ComplexName(complex)}, {Str(building["title"])}" };
            lines.AddRange(((complex["card_terms"] as JsonObject)?[key] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Select(item => $"{Str(item["name"])}: {Str(item["description"])}"));
            var name = $"{kind}_conditions_{Long(building["id"])}.html";
            store.Files[name] = Encoding.UTF8.GetBytes(HtmlPage(title, lines));
            return FileUrl(request, name);
        }

        private static string HtmlPage(string title, IEnumerable<string> lines)
        {
            string Html(string text) => System.Net.WebUtility.HtmlEncode(text);
            return $"<!DOCTYPE html><html lang=\"ru\"><head><meta charset=\"utf-8\"><title>{Html(title)}</title></head><body><h1>{Html(title)}</h1>"
                   + string.Concat(lines.Select(line => $"<p>{Html(line)}</p>")) + "</body></html>";
        }

        /// <summary>
        /// A one-page PDF: the lines in transliteration (the standard font has no Cyrillic) and
        /// the title, as written, in the document information.
        /// </summary>
        private static byte[] Pdf(string title, IEnumerable<string> lines)
        {
            string Escape(string text) => Translit(text).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var content = new StringBuilder("BT /F1 16 Tf 50 790 Td (").Append(Escape(title)).Append(") Tj /F1 11 Tf");
            foreach (var line in lines)
                content.Append(" 0 -20 Td (").Append(Escape(line)).Append(") Tj");
            content.Append(" ET");
            var titleHex = string.Concat(Encoding.BigEndianUnicode.GetBytes(title).Select(b => b.ToString("X2")));
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                $"<< /Title <FEFF{titleHex}> /Producer (DorraVex server) >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R /Info 6 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static string Translit(string text)
        {
            const string cyrillic = "абвгдеёжзийклмнопрстуфхцчшщъыьэюя";
            string[] latin = { "a", "b", "v", "g", "d", "e", "e", "zh", "z", "i", "y", "k", "l", "m", "n", "o", "p", "r", "s", "t", "u", "f", "kh", "ts", "ch", "sh", "shch", "", "y", "", "e", "yu", "ya" };
            var result = new StringBuilder();
            foreach (var c in text ?? string.Empty)
            {
                var index = cyrillic.IndexOf(char.ToLowerInvariant(c));
                if (index >= 0)
                {
                    var letters = latin[index];
                    result.Append(char.IsUpper(c) && letters.Length > 0 ? char.ToUpperInvariant(letters[0]) + letters.Substring(1) : letters);
                }
                else
                    result.Append(c switch { '«' => '"', '»' => '"', '№' => 'N', '–' => '-', '—' => '-', '²' => '2', _ => c < 128 ? c : '?' });
            }
            return result.ToString();
        }

        /// <summary>
        /// A 160×120 PNG: a frame and a cross in a colour taken from the name, so each file looks
        /// its own.
        /// </summary>
        private static byte[] Png(string name)
        {
            const int width = 160, height = 120;
            var hash = name.Aggregate(17, (current, c) => unchecked(current * 31 + c));
            byte red = (byte)(80 + (hash & 0x7F)), green = (byte)(80 + ((hash >> 7) & 0x7F)), blue = (byte)(80 + ((hash >> 14) & 0x7F));
            var raw = new byte[(width * 3 + 1) * height];
            for (var y = 0; y < height; y++)
            {
                var row = y * (width * 3 + 1);
                for (var x = 0; x < width; x++)
                {
                    var line = x < 4 || y < 4 || x >= width - 4 || y >= height - 4
                               || Math.Abs(x * height - y * width) < width * 2 || Math.Abs(x * height - (height - y) * width) < width * 2;
                    raw[row + 1 + x * 3] = line ? red : (byte)245;
                    raw[row + 2 + x * 3] = line ? green : (byte)245;
                    raw[row + 3 + x * 3] = line ? blue : (byte)245;
                }
            }

            using var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            void Chunk(string type, byte[] data)
            {
                var typeBytes = Encoding.ASCII.GetBytes(type);
                png.Write(BigEndian((uint)data.Length));
                png.Write(typeBytes);
                png.Write(data);
                png.Write(BigEndian(Crc32(typeBytes.Concat(data).ToArray())));
            }
            Chunk("IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            using (var compressed = new MemoryStream())
            {
                using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                    zlib.Write(raw);
                Chunk("IDAT", compressed.ToArray());
            }
            Chunk("IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static byte[] BigEndian(uint value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        #endregion

        #region Lookups and values

        private static JsonObject ComplexOf(Api api, long? id)
            => api.Table("complexes").OfType<JsonObject>().FirstOrDefault(complex => Long(complex["id"]) == id)
               ?? throw new ApiError(404, "Объект не найден");

        private static JsonObject BuildingOf(Api api, long? id)
            => api.Table("buildings").OfType<JsonObject>().FirstOrDefault(building => Long(building["id"]) == id)
               ?? throw new ApiError(404, "Корпус не найден");

        private static IEnumerable<JsonObject> BuildingsOf(Api api, JsonObject complex)
            => api.Table("buildings").OfType<JsonObject>().Where(building => Long(building["complex_id"]) == Long(complex["id"]));

        /// <summary>
        /// The unit by id, of the given type when one is given; with a null message a missing unit
        /// gives null instead of an error.
        /// </summary>
        private static Unit UnitOf(Api api, long? id, string type, string notFound)
        {
            var unit = Units(api).FirstOrDefault(item => item.Id == id && (type == null || item.Type == type));
            if (unit == null && notFound != null)
                throw new ApiError(404, notFound);
            return unit;
        }

        private static string UnitTitle(Unit unit)
        {
            var kind = unit.Type switch { "commercial" => "помещение", "parking" => "машино-место", "pantry" => "кладовая", _ => "кв." };
            return $"{ComplexName(unit.Complex)}, {Str(unit.Building["title"])}, {kind} {Str(unit.Flat["number"])}";
        }

        /// <summary>
        /// A complex's title is its bare name ("Невская гавань"), as the app adds "ЖК «…»" itself;
        /// texts the server writes name it in full.
        /// </summary>
        private static string ComplexName(JsonObject complex) => $"ЖК «{Str(complex["title"])}»";

        private static IEnumerable<long> FlatIds(ApiRequest request, string name)
            => Numbers(request.Body[name]);

        private static IEnumerable<long> Numbers(JsonNode node)
        {
            if (node is JsonArray items)
                return items.Select(Long).Where(id => id != null).Select(id => id.Value);
            return Long(node) is long single ? new[] { single } : Enumerable.Empty<long>();
        }

        private static IEnumerable<string> Values(ApiRequest request, string name)
            => (request.Body[name] as JsonArray ?? new JsonArray()).Select(Str).Where(item => item != null);

        /// <summary>
        /// True when the request has no such list, or an empty one, or one holding the value.
        /// </summary>
        private static bool InList(ApiRequest request, string name, string value)
        {
            var items = Values(request, name).ToList();
            return items.Count == 0 || items.Contains(value);
        }

        private static bool InArray(JsonNode node, long value) => Numbers(node).Contains(value);

        private static bool InRange(double value, double? from, double? to)
            => (from == null || from <= 0 || value >= from) && (to == null || to <= 0 || value <= to);

        private static bool Flag(ApiRequest request, string name) => request.Text(name) == "true";

        private static double MeterCost(Unit unit) => unit.Area > 0 ? Math.Round(unit.Cost / unit.Area) : 0;

        private static string RoomGroup(Unit unit)
        {
            if (Bool(unit.Flat["studio"]))
                return "studio";
            var rooms = Long(unit.Flat["num_rooms"]) ?? 1;
            return rooms >= 5 ? "4p" : Math.Max(rooms, 1).ToString(Invariant);
        }

        /// <summary>
        /// The room filter's key: flat_studio, flat_room_1 … flat_room_4, flat_room_4p.
        /// </summary>
        private static string RoomKey(Unit unit) => RoomGroup(unit) == "studio" ? "flat_studio" : $"flat_room_{RoomGroup(unit)}";

        /// <summary>
        /// Rooms as the flat card and the recently viewed list send them: "C" for a studio, else
        /// the number.
        /// </summary>
        private static string Rooms(JsonObject flat) => Bool(flat["studio"]) ? "C" : Str(flat["num_rooms"]);

        /// <summary>
        /// Rooms as the entrance views (floors, layouts, entrance lists) send them: "C" for a studio;
        /// the rooms of a flat or premises in the form the complex page keys its room types by
        /// ("2к"); the bare number for storages and parking places, which that page doesn't list.
        /// </summary>
        private static string RoomsText(Unit unit) => !Bool(unit.Flat["studio"]) && (unit.Type == "flat" || unit.Type == "commercial")
            ? $"{Str(unit.Flat["num_rooms"])}к"
            : Rooms(unit.Flat);

        private static string MovementName(JsonObject complex) => Str(complex["movement_type"]) switch
        {
            "foot" => "пешком",
            "transport" => "на транспорте",
            _ => null
        };

        private static string ParkingTypeName(JsonObject flat) => Str(flat["parking_type"]) switch
        {
            "underground" => "Подземный",
            "land" => "Наземный",
            "divided" => "Многоуровневый",
            _ => null
        };

        private static long DoneOrder(JsonObject building) => (Long(building["done_year"]) ?? 0) * 10 + (Long(building["done_quarter"]) ?? 0);

        private static string DoneText(JsonObject building) => $"{Long(building["done_quarter"])} кв. {Long(building["done_year"])}";

        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(lat2 - lat1) / 2), 2)
                    + Math.Cos(Radians(lat1)) * Math.Cos(Radians(lat2)) * Math.Pow(Math.Sin(Radians(lon2 - lon1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static string Str(JsonNode node) => node is JsonValue value ? value.ToString() : null;

        private static long? Long(JsonNode node)
            => node is JsonValue value && double.TryParse(value.ToString(), NumberStyles.Float, Invariant, out var number) ? (long)number : (long?)null;

        private static double Dbl(JsonNode node)
            => node is JsonValue value && double.TryParse(value.ToString(), NumberStyles.Float, Invariant, out var number) ? number : 0;

        private static bool Bool(JsonNode node) => node is JsonValue value && value.TryGetValue<bool>(out var flag) && flag;

        #endregion
    }
}
