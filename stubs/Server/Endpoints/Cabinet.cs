// Stand-in for the DorraVex backend: the agent's cabinet. Clients (list, search, card, add, edit,
// archive), deals with their stages, options, periods and managers, reservation requests with the
// credit managers of a flat, the booking and transaction history, the basket and the comparison
// list (read from the favourites and comparison tables that SearchObjects.cs keeps), the comparison
// result, the cabinet's blank forms and tariff card, booking applications and the list of
// today's commissions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        static partial void MapCabinet(Api api)
        {
            #region Clients

            api.Agent("getClientsList", request =>
            {
                var phrase = (request.Text("searchPhrase") ?? string.Empty).Trim();
                return new JsonArray(AgentClients(request, false)
                    .Where(client => ClientMatches(client, phrase))
                    .Select(client => (JsonNode)new JsonObject
                    {
                        ["client_id"] = Str(client["id"]),
                        ["client_name"] = Str(client["name"]),
                        ["client_phone"] = Str(client["phone"]),
                        ["client_email"] = Str(client["email"]),
                        ["client_avatar"] = null
                    }).ToArray());
            });
            api.Agent("getClientList", request => new JsonObject
            {
                ["clients"] = new JsonArray(AgentClients(request, false).Select(client => (JsonNode)ClientCard(client)).ToArray())
            });
            api.Agent("getArchiveClient", request => new JsonObject
            {
                ["clients"] = new JsonArray(AgentClients(request, true).Select(client => (JsonNode)ClientCard(client)).ToArray())
            });
            api.Agent("getClient", request => new JsonObject { ["client"] = ClientCard(ClientOf(request, request.Number("clientId"))) });
            api.Agent("addClient", request =>
            {
                var (name, phone, email) = ClientFields(request);
                var clients = api.Table("clients");
                var id = clients.OfType<JsonObject>().Select(client => Long(client["id"]) ?? 0).DefaultIfEmpty().Max() + 1;
                var client = new JsonObject
                {
                    ["id"] = id,
                    ["agent_id"] = request.AgentId,
                    ["date_add"] = DateTime.Today.ToString("yyyy-MM-dd", Invariant),
                    ["sex"] = string.Empty,
                    ["birthday"] = string.Empty,
                    ["archived"] = false
                };
                SetClient(client, name, phone, email, request.Text("comment"));
                clients.Add(client);
                return new JsonObject { ["client"] = new JsonObject { ["message"] = "Клиент добавлен", ["client_id"] = id } };
            });
            api.Agent("updateClient", request =>
            {
                var client = ClientOf(request, request.Number("client_id"));
                var (name, phone, email) = ClientFields(request);
                SetClient(client, name, phone, email, request.Text("comment"));
                return new JsonObject { ["client"] = true };
            });
            api.Agent("deleteClient", request =>
            {
                // An active client goes to the archive; one already there is deleted.
                var client = ClientOf(request, request.Number("clientId"));
                string message;
                if (Bool(client["archived"]))
                {
                    api.Table("clients").Remove(client);
                    message = "Клиент удалён";
                }
                else
                {
                    client["archived"] = true;
                    message = "Клиент перенесён в архив";
                }
                return new JsonObject { ["client"] = new JsonObject { ["message"] = message, ["client_id"] = Long(client["id"]) } };
            });

            #endregion

            #region Deals

            api.Agent("getApplicationsPeriod", request => api.Data["deal_periods"]);
            api.Agent("getOptionsList", request =>
            {
                var deals = AgentDeals(request).ToList();
                return new JsonObject
                {
                    ["stage"] = Stages().DeepClone(),
                    ["deposit"] = Texts(deals.SelectMany(deal => new[] { Str(deal["deposit"]), Str(deal["act"]) })),
                    ["pay_type"] = Texts(deals.Select(deal => Str(deal["pay_type"])))
                };
            });
            api.Agent("searchApplications", request =>
            {
                var deals = AgentDeals(request).Where(deal => DealMatches(request, deal));
                var result = new JsonObject();
                foreach (var group in SortDeals(deals, request).GroupBy(deal => request.Text("group") == "client" ? Str(deal["client_id"]) : Str(deal["id"])))
                    result[group.Key] = new JsonArray(group.Select(deal => (JsonNode)DealRow(request, deal, false)).ToArray());
                return result;
            });
            api.Agent("getApplication", request =>
            {
                var deal = AgentDeals(request).FirstOrDefault(item => Long(item["id"]) == request.Number("applicationId"))
                           ?? throw new ApiError(404, "Сделка не найдена");
                return DealRow(request, deal, true);
            });
            api.Agent("getManager", request =>
            {
                var manager = api.Table("managers").OfType<JsonObject>().FirstOrDefault(item => Long(item["id"]) == request.Number("id"))
                              ?? throw new ApiError(404, "Менеджер не найден");
                return new JsonObject
                {
                    ["manager_id"] = Str(manager["id"]),
                    ["manager_type"] = Str(manager["type"]),
                    ["manager_name"] = Str(manager["name"]),
                    ["manager_avatar"] = FileUrl(request, Str(manager["avatar"])),
                    ["manager_email"] = Str(manager["email"]),
                    ["manager_phone"] = Str(manager["phone"])
                };
            });

            #endregion

            #region Reservations, bookings and transactions

            api.Agent("getMikBooking", request =>
            {
                var unit = UnitOf(api, request.Number("flat_id"), null, "Квартира не найдена");
                if (string.IsNullOrWhiteSpace(request.Text("name")) || string.IsNullOrWhiteSpace(request.Text("surname"))
                    || string.IsNullOrWhiteSpace(request.Text("phone")))
                    throw new ApiError(400, "Укажите имя, фамилию и телефон клиента");
                return new JsonArray(CreditManagers(unit).Select(manager => (JsonNode)new JsonObject
                {
                    ["mik_id"] = Str(manager["id"]),
                    ["fio"] = Str(manager["name"])
                }).ToArray());
            });
            api.Agent("sendReservationRequest", request =>
            {
                var unit = UnitOf(api, request.Number("flat_id"), null, "Квартира не найдена");
                if (Long(unit.Flat["status_id"]) == SoldStatus)
                    throw new ApiError(400, "Объект уже продан");
                var surname = request.Text("surname");
                var name = request.Text("name");
                if (string.IsNullOrWhiteSpace(surname) || string.IsNullOrWhiteSpace(name))
                    throw new ApiError(400, "Укажите фамилию и имя клиента");
                var phone = PhoneText(request.Text("phone"));
                var clientId = request.Number("client_id") ?? 0;
                if (clientId != 0)
                    ClientOf(request, clientId);
                var creditManager = request.Text("mik_id");
                if (request.Text("payment_form") == "mortgage"
                    && !CreditManagers(unit).Any(manager => Str(manager["id"]) == creditManager))
                    throw new ApiError(400, "Выберите менеджера кредитования для этой квартиры");
                var requests = api.Table("reservation_requests");
                var id = requests.OfType<JsonObject>().Select(item => Long(item["id"]) ?? 0).DefaultIfEmpty().Max() + 1;
                requests.Add(new JsonObject
                {
                    ["id"] = id,
                    ["agent_id"] = request.AgentId,
                    ["flat_id"] = unit.Id,
                    ["client_id"] = clientId,
                    ["client_name"] = string.Join(" ", new[] { surname, name, request.Text("patronymic") }.Where(part => !string.IsNullOrWhiteSpace(part))),
                    ["client_phone"] = phone,
                    ["status"] = "На рассмотрении",
                    ["manager"] = string.Empty,
                    ["manager_phone"] = string.Empty,
                    ["manager_comment"] = string.Empty,
                    ["payment_type"] = request.Text("payment_type"),
                    ["payment_form"] = request.Text("payment_form"),
                    ["mik_id"] = creditManager,
                    ["documents"] = (request.Body["documents"] as JsonArray)?.Count ?? 0,
                    ["comment"] = request.Text("comment"),
                    ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", Invariant)
                });
                api.Log.WriteLine($"[server] reservation request {id} of {unit.Id} for {surname} {name}");
                return new JsonObject { ["status"] = true, ["message"] = $"Заявка на бронирование отправлена: {UnitTitle(unit)}" };
            });
            api.Agent("bookingApplication", request =>
            {
                var unit = UnitOf(api, request.Number("flat_id"), null, "Квартира не найдена");
                if (Long(unit.Flat["status_id"]) == SoldStatus)
                    throw new ApiError(400, "Объект уже продан");
                var name = request.Text("name");
                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(request.Text("phone")))
                    throw new ApiError(400, "Укажите имя и телефон клиента");
                var phone = PhoneText(request.Text("phone"));
                var clientId = request.Number("client_id") ?? 0;
                if (clientId != 0)
                    ClientOf(request, clientId);
                var applications = api.Table("booking_applications");
                var id = applications.OfType<JsonObject>().Select(item => Long(item["id"]) ?? 0).DefaultIfEmpty().Max() + 1;
                applications.Add(new JsonObject
                {
                    ["id"] = id,
                    ["agent_id"] = request.AgentId,
                    ["flat_id"] = unit.Id,
                    ["client_id"] = clientId,
                    ["client_name"] = name.Trim(),
                    ["client_phone"] = phone,
                    ["booking_date"] = request.Text("date"),
                    ["comment"] = request.Text("comment"),
                    ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", Invariant)
                });
                api.Log.WriteLine($"[server] booking application {id} of {unit.Id} for {name.Trim()}");
                return new JsonObject { ["booking"] = new JsonObject { ["message"] = $"Заявка на бронирование принята: {UnitTitle(unit)}" } };
            });
            api.Agent("getReservationRequests", request => new JsonArray(AgentRows("reservation_requests", request)
                .OrderByDescending(item => Str(item["date"]), StringComparer.Ordinal)
                .Select(item => (JsonNode)new JsonObject
                {
                    ["id"] = Long(item["id"]),
                    ["status"] = Str(item["status"]),
                    ["client_id"] = Long(item["client_id"]) ?? 0,
                    ["client_name"] = Str(item["client_name"]),
                    ["client_phone"] = Str(item["client_phone"]),
                    ["manager"] = Str(item["manager"]),
                    ["manager_phone"] = Str(item["manager_phone"]),
                    ["manager_comment"] = Str(item["manager_comment"]),
                    ["flat"] = UnitOf(api, Long(item["flat_id"]), null, null) is Unit unit ? RecentFlat(api, request, unit) : null
                }).ToArray()));
            api.Agent("deleteReservation", request =>
            {
                var reservation = AgentRows("reservation_requests", request).FirstOrDefault(item => Long(item["id"]) == request.Number("bid"))
                                  ?? throw new ApiError(404, "Бронь не найдена");
                api.Table("reservation_requests").Remove(reservation);
                return new JsonObject { ["reservation"] = "Бронь отменена" };
            });
            api.Agent("getBookingHistory", request =>
            {
                // Both what the cabinet sent and what the booking form of a complex sent.
                var bookings = AgentRows("reservation_requests", request)
                    .Select(item => (Date: Str(item["date"]), Row: item, Status: Str(item["status"])))
                    .Concat(AgentRows("reservations", request).Select(item => (Date: Str(item["date"]), Row: item, Status: "Отправлена")))
                    .OrderByDescending(item => item.Date, StringComparer.Ordinal);
                return new JsonObject
                {
                    ["bookings"] = new JsonArray(bookings
                        .Select(item => (item.Row, item.Status, Unit: UnitOf(api, Long(item.Row["flat_id"]), null, null)))
                        .Where(item => item.Unit != null)
                        .Select(item => (JsonNode)new JsonObject
                        {
                            ["client_id"] = Long(item.Row["client_id"]) ?? 0,
                            ["client_name"] = Str(item.Row["client_name"]),
                            ["client_phone"] = Str(item.Row["client_phone"]),
                            ["object_id"] = Long(item.Unit.Complex["id"]),
                            ["flat_id"] = item.Unit.Id,
                            ["flat_case_title"] = Str(item.Unit.Building["title"]),
                            ["flat_object_title"] = Str(item.Unit.Complex["title"]),
                            ["flat_num_rooms"] = Str(item.Unit.Flat["num_rooms"]),
                            ["flat_studio"] = Bool(item.Unit.Flat["studio"]),
                            ["flat_area_all"] = Str(item.Unit.Flat["area_all"]),
                            ["flat_totalcost"] = Str(item.Unit.Flat["totalcost"]),
                            ["status"] = item.Status,
                            ["flat_completion_type"] = Str(item.Unit.Building["completion_type"])
                        }).ToArray())
                };
            });
            api.Agent("getTransactionHistory", request => new JsonObject
            {
                ["transactions"] = new JsonArray(AgentRows("transactions", request)
                    .OrderByDescending(item => Str(item["date"]), StringComparer.Ordinal)
                    .Select(item =>
                    {
                        var client = api.Table("clients").OfType<JsonObject>().FirstOrDefault(row => Long(row["id"]) == Long(item["client_id"]));
                        return (JsonNode)new JsonObject
                        {
                            ["transaction_id"] = Long(item["id"]),
                            ["date"] = Str(item["date"]),
                            ["client_id"] = Long(item["client_id"]),
                            ["client_name"] = Str(client?["name"]),
                            ["client_phone"] = Str(client?["phone"]),
                            ["amount"] = Long(item["amount"])
                        };
                    }).ToArray())
            });

            #endregion

            #region Basket, comparison and blanks

            api.Agent("getAgentBasket", request => new JsonArray(MarkedUnits("favorites", request).Select(unit => (JsonNode)BasketFlat(request, unit)).ToArray()));
            api.Agent("getCompared", request => new JsonArray(MarkedUnits("compared", request).Select(unit => (JsonNode)BasketFlat(request, unit)).ToArray()));
            api.Agent("pdfCompared", request =>
            {
                var units = Numbers(request.Body["flatIds"]).Distinct()
                    .Select(id => UnitOf(api, id, "flat", $"Квартира {id} не найдена")).ToList();
                if (units.Count < 2 || units.Count > 4)
                    throw new ApiError(400, "В сравнении должно присутствовать от 2 до 4 квартир");
                var comparisons = api.Table("comparisons");
                var id = comparisons.Count + 1;
                comparisons.Add(new JsonObject
                {
                    ["id"] = id,
                    ["agent_id"] = request.AgentId,
                    ["flat_ids"] = new JsonArray(units.Select(unit => (JsonNode)unit.Id).ToArray())
                });
                var address = $"{request.Http.Scheme}://{request.Http.Host}/api/getComparison?id={id}";
                return new JsonObject { ["send"] = true, ["href"] = address, ["img"] = address + "&image=true" };
            });
            api.Open("getComparison", request =>
            {
                var comparison = api.Table("comparisons").OfType<JsonObject>()
                    .FirstOrDefault(item => Str(item["id"]) == request.Http.Query["id"].ToString())
                    ?? throw new ApiError(404, "Сравнение не найдено");
                var name = $"comparison_{Long(comparison["id"])}";
                if (request.Http.Query["image"] == "true")
                    return new FileResult(name + ".png", Png(name));
                var lines = Numbers(comparison["flat_ids"]).Select(id => UnitOf(api, id, null, null)).Where(unit => unit != null)
                    .Select(unit => $"{UnitTitle(unit)}: {(Bool(unit.Flat["studio"]) ? "студия" : $"{Str(unit.Flat["num_rooms"])}-комн.")}, " +
                                    $"{Str(unit.Flat["area_all"])} м², этаж {unit.Floor}/{Str(unit.Building["floors"])}, " +
                                    $"{Money(unit.Cost)} руб., {Str(unit.Building["completion_type"])}, {DoneText(unit.Building)}");
                return new FileResult(name + ".pdf", Pdf("Сравнение квартир", lines));
            });
            api.Agent("getMortgageBlank", request => Blank(request, "mortgage_blank"));
            api.Agent("getBankTermsBlank", request => Blank(request, "bank_terms"));
            api.Agent("getTariffCard", request => FileUrl(request, Str((api.Data["cabinet_files"] as JsonObject)?["tariff_card"])));

            #endregion

            #region Commissions

            // Today's commission of each complex, for flats and for premises, grouped by the app
            // under the complex's name; a phrase looks in the names of the complex and the developer.
            api.Agent("getCommissionNew", request =>
            {
                var phrase = (request.Text("phrase") ?? string.Empty).Trim();
                var developerId = request.Number("developerId");
                var today = Day(null);
                var entries = api.Table("complexes").OfType<JsonObject>()
                    .Where(complex => developerId == null || Long(complex["developer_id"]) == developerId)
                    .Where(complex => phrase.Length == 0 || new[] { Str(complex["title"]), Str(complex["dev_header"]) }
                        .Any(text => text != null && text.Contains(phrase, StringComparison.CurrentCultureIgnoreCase)))
                    .SelectMany(complex => new[] { false, true }.Select(commercial => (Complex: complex, Commercial: commercial, Row: Commission(api, complex, commercial, today))))
                    .Where(item => item.Row != null)
                    .ToList();
                return new JsonObject
                {
                    ["date"] = entries.Select(item => Str(item.Row["date_from"])).DefaultIfEmpty().Max(StringComparer.Ordinal) is string latest
                        ? DateTime.ParseExact(latest, "yyyy-MM-dd", Invariant).ToString("dd.MM.yyyy", Invariant)
                        : null,
                    ["entries"] = new JsonArray(entries.Select(item => (JsonNode)new JsonObject
                    {
                        ["developer"] = Str(item.Complex["dev_header"]),
                        ["developerId"] = Long(item.Complex["developer_id"]),
                        ["category"] = Str(item.Complex["title"]),
                        ["subCategory"] = item.Commercial ? "Коммерческие помещения" : "Квартиры",
                        ["comission"] = Dbl(item.Row["percent_from"]),
                        ["comissionRegions"] = null,
                        ["comment"] = Str(item.Row["info"]),
                        ["sortOrder"] = item.Commercial ? 2 : 1
                    }).ToArray())
                };
            });

            #endregion

            #region Helpers

            IEnumerable<JsonObject> AgentRows(string table, ApiRequest request)
                => api.Table(table).OfType<JsonObject>().Where(row => Str(row["agent_id"]) == request.AgentId);

            IEnumerable<JsonObject> AgentClients(ApiRequest request, bool archived)
                => AgentRows("clients", request).Where(client => Bool(client["archived"]) == archived)
                    .OrderBy(client => (Str(client["name"]) ?? string.Empty).Replace('Ё', 'Е').Replace('ё', 'е'), StringComparer.OrdinalIgnoreCase);

            JsonObject ClientOf(ApiRequest request, long? id)
                => AgentRows("clients", request).FirstOrDefault(client => Long(client["id"]) == id)
                   ?? throw new ApiError(404, "Клиент не найден");

            // The phrase is looked for in the name and e-mail, and its digits in the phone.
            bool ClientMatches(JsonObject client, string phrase)
            {
                if (phrase.Length == 0)
                    return true;
                var digits = new string(phrase.Where(char.IsDigit).ToArray());
                return (Str(client["name"]) ?? string.Empty).Contains(phrase, StringComparison.OrdinalIgnoreCase)
                       || (Str(client["email"]) ?? string.Empty).Contains(phrase, StringComparison.OrdinalIgnoreCase)
                       || digits.Length >= 3 && new string((Str(client["phone"]) ?? string.Empty).Where(char.IsDigit).ToArray()).Contains(digits);
            }

            // A client has a deal (the archive's "Со сделкой" tab) while any deal names the client.
            JsonObject ClientCard(JsonObject client) => new JsonObject
            {
                ["id"] = Long(client["id"]),
                ["name"] = Str(client["name"]),
                ["email"] = Str(client["email"]),
                ["phone"] = Str(client["phone"]),
                ["date_add"] = Str(client["date_add"]),
                ["comment"] = Str(client["comment"]),
                ["transaction"] = api.Table("deals").OfType<JsonObject>().Any(deal => Long(deal["client_id"]) == Long(client["id"])),
                ["birthday"] = Str(client["birthday"]),
                ["sex"] = Str(client["sex"]),
                ["first_name"] = Str(client["first_name"]),
                ["second_name"] = Str(client["second_name"]),
                ["last_name"] = Str(client["last_name"])
            };

            (string Name, string Phone, string Email) ClientFields(ApiRequest request)
            {
                var name = (request.Text("name") ?? string.Empty).Trim();
                if (name.Length == 0)
                    throw new ApiError(400, "Укажите имя клиента");
                var email = (request.Text("email") ?? string.Empty).Trim();
                if (email.Length > 0 && !email.Contains("@"))
                    throw new ApiError(400, "Email указан неверно");
                return (name, PhoneText(request.Text("phone")), email);
            }

            // The name is taken as surname, first name and patronymic.
            void SetClient(JsonObject client, string name, string phone, string email, string comment)
            {
                var parts = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                client["name"] = string.Join(" ", parts);
                client["last_name"] = parts.ElementAtOrDefault(0) ?? string.Empty;
                client["first_name"] = parts.ElementAtOrDefault(1) ?? string.Empty;
                client["second_name"] = string.Join(" ", parts.Skip(2));
                client["phone"] = phone;
                client["email"] = email;
                client["comment"] = comment ?? string.Empty;
            }

            // A Russian number: ten digits after 7 or 8, written +7 (XXX) XXX-XX-XX.
            string PhoneText(string phone)
            {
                var digits = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
                if (digits.Length == 10)
                    digits = "7" + digits;
                if (digits.Length != 11 || (digits[0] != '7' && digits[0] != '8'))
                    throw new ApiError(400, "Телефон указан неверно");
                return $"+7 ({digits.Substring(1, 3)}) {digits.Substring(4, 3)}-{digits.Substring(7, 2)}-{digits.Substring(9, 2)}";
            }

            JsonObject Stages() => api.Data["deal_stages"] as JsonObject ?? new JsonObject();

            IEnumerable<JsonObject> AgentDeals(ApiRequest request) => AgentRows("deals", request);

            DateTime DealDate(JsonObject deal)
                => DateTime.TryParseExact(Str(deal["date"]), new[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss" }, Invariant, DateTimeStyles.None, out var date)
                    ? date : DateTime.MinValue;

            // Options come as single-entry objects: a stage name with its chosen statuses (none
            // for the whole stage), "deposit" with deposit or act values, "pay_type" with payment
            // types. A deal passes when it is in one of the stages named and has a value of each
            // other option given.
            bool DealMatches(ApiRequest request, JsonObject deal)
            {
                var stages = new Dictionary<string, List<string>>();
                foreach (var option in (request.Body["options"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().SelectMany(item => item))
                {
                    var values = (option.Value as JsonArray ?? new JsonArray()).Select(Str).Where(value => value != null).ToList();
                    if (Stages().ContainsKey(option.Key))
                        stages[option.Key] = values;
                    else if (option.Key == "deposit" && values.Count > 0 && !values.Contains(Str(deal["deposit"])) && !values.Contains(Str(deal["act"])))
                        return false;
                    else if (option.Key == "pay_type" && values.Count > 0 && !values.Contains(Str(deal["pay_type"])))
                        return false;
                }
                if (stages.Count > 0 && !(stages.TryGetValue(Str(deal["stage"]), out var statuses)
                                          && (statuses.Count == 0 || statuses.Contains(Str(deal["status"])))))
                    return false;

                var clientIds = Numbers(request.Body["client_ids"]).ToList();
                if (clientIds.Count > 0 && !clientIds.Contains(Long(deal["client_id"]) ?? 0))
                    return false;
                var fio = request.Text("fio");
                if (!string.IsNullOrWhiteSpace(fio) && !(DealClient(deal)?["name"]?.ToString() ?? string.Empty).Contains(fio.Trim(), StringComparison.OrdinalIgnoreCase))
                    return false;

                var period = (request.Body["period"] as JsonArray ?? new JsonArray()).Select(Str).ToList();
                if (period.Count == 2
                    && DateTime.TryParseExact(period[0], "dd.MM.yyyy", Invariant, DateTimeStyles.None, out var from)
                    && DateTime.TryParseExact(period[1], "dd.MM.yyyy", Invariant, DateTimeStyles.None, out var to)
                    && (DealDate(deal).Date < from || DealDate(deal).Date > to))
                    return false;
                return true;
            }

            // Sorted by the request's [field, direction], by client name without one; deals of
            // one group stay together in the order their first deal takes.
            IEnumerable<JsonObject> SortDeals(IEnumerable<JsonObject> deals, ApiRequest request)
            {
                var sort = (request.Body["sort"] as JsonArray ?? new JsonArray()).Select(Str).ToList();
                var field = sort.ElementAtOrDefault(0) ?? "client_name";
                var descending = string.Equals(sort.ElementAtOrDefault(1), "desc", StringComparison.OrdinalIgnoreCase);
                Func<JsonObject, IComparable> key = field switch
                {
                    "object_title" => deal => DealUnits(deal).Select(unit => Str(unit.Complex["title"])).FirstOrDefault() ?? string.Empty,
                    "price" => deal => DealUnits(deal).Select(unit => unit.Cost).FirstOrDefault(),
                    "stage" => deal => Stages().Select(stage => stage.Key).ToList().IndexOf(Str(deal["stage"])),
                    _ => deal => (Str(DealClient(deal)?["name"]) ?? string.Empty).Replace('Ё', 'Е').Replace('ё', 'е').ToUpperInvariant()
                };
                return (descending ? deals.OrderByDescending(key) : deals.OrderBy(key)).ThenBy(deal => DealDate(deal));
            }

            JsonObject DealClient(JsonObject deal)
                => api.Table("clients").OfType<JsonObject>().FirstOrDefault(client => Long(client["id"]) == Long(deal["client_id"]));

            List<Unit> DealUnits(JsonObject deal)
                => Numbers(deal["flat_ids"]).Select(id => UnitOf(api, id, null, null)).Where(unit => unit != null).ToList();

            JsonObject DealRow(ApiRequest request, JsonObject deal, bool full)
            {
                var client = DealClient(deal);
                var units = DealUnits(deal);
                var color = Str((Stages()[Str(deal["stage"]) ?? string.Empty] as JsonObject)?[Str(deal["status"]) ?? string.Empty]);
                var row = new JsonObject
                {
                    ["id"] = Str(deal["id"]),
                    ["client_id"] = Str(deal["client_id"]),
                    ["client_name"] = Str(client?["name"]),
                    ["flats"] = new JsonArray(units.Select(unit => (JsonNode)new JsonObject
                    {
                        ["object_id"] = Str(unit.Complex["id"]),
                        ["object_title"] = Str(unit.Complex["title"]),
                        ["building_id"] = Str(unit.Building["id"]),
                        ["building_title"] = Str(unit.Building["title"]),
                        ["flat_id"] = unit.Id.ToString(Invariant),
                        ["flat_number"] = Str(unit.Flat["number"]),
                        ["type"] = unit.Type,
                        ["price"] = unit.Cost
                    }).ToArray()),
                    ["stage"] = Str(deal["stage"]),
                    ["status"] = new JsonArray(new JsonObject { ["status"] = Str(deal["status"]), ["status_color"] = color }),
                    ["date"] = Str(deal["date"]),
                    ["pay_type"] = Str(deal["pay_type"]),
                    ["deposit"] = Str(deal["deposit"]),
                    ["act"] = Str(deal["act"]),
                    ["info"] = Str(deal["info"]),
                    ["appointment_status"] = Str(deal["appointment_status"])
                };
                var contract = deal["contract"]?.DeepClone() as JsonObject;
                if (contract != null && units.Count > 0)
                    contract["developer"] = Str(units[0].Complex["dev_header"]);
                row["contract"] = contract;
                if (!full)
                {
                    row["address"] = units.Count > 0 ? Str(units[0].Complex["address"]) : null;
                    row["sub_status"] = new JsonArray();
                    return row;
                }

                row["client_phone"] = Str(client?["phone"]);
                row["client_email"] = Str(client?["email"]);
                row["date_start"] = Str(deal["date_start"]);
                row["description"] = Str(deal["description"]);
                row["manager"] = new JsonArray(Numbers(deal["manager_ids"])
                    .Select(id => api.Table("managers").OfType<JsonObject>().FirstOrDefault(manager => Long(manager["id"]) == id))
                    .Where(manager => manager != null)
                    .Select(manager => (JsonNode)new JsonObject
                    {
                        ["manager_id"] = Long(manager["id"]),
                        ["manager_type"] = Str(manager["type"]),
                        ["manager_name"] = Str(manager["name"]),
                        ["manager_avatar"] = FileUrl(request, Str(manager["avatar"]))
                    }).ToArray());
                row["bank_application"] = new JsonArray((deal["bank_applications"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                    .Select(application =>
                    {
                        var copy = (JsonObject)application.DeepClone();
                        copy["bank_avatar"] = FileUrl(request, Str(application["bank_avatar"]));
                        return (JsonNode)copy;
                    }).ToArray());
                row["ecp"] = deal["ecp"]?.DeepClone();
                row["signing_date"] = Str(deal["signing_date"]);
                row["signing_time"] = Str(deal["signing_time"]);
                row["signing_type"] = Str(deal["signing_type"]);
                row["signing_address"] = Str(deal["signing_address"]);
                row["docs"] = null;
                return row;
            }

            // The credit managers who serve the complex of the flat.
            IEnumerable<JsonObject> CreditManagers(Unit unit)
                => api.Table("credit_managers").OfType<JsonObject>().Where(manager => InArray(manager["complex_ids"], Long(unit.Complex["id"]) ?? 0));

            IEnumerable<Unit> MarkedUnits(string table, ApiRequest request)
                => AgentRows(table, request).Select(mark => UnitOf(api, Long(mark["flat_id"]), null, null)).Where(unit => unit != null);

            JsonObject BasketFlat(ApiRequest request, Unit unit) => StatusFields(api, unit, new JsonObject
            {
                ["id"] = unit.Id,
                ["flat_id_ik"] = unit.Id,
                ["building_id"] = Long(unit.Building["id"]),
                ["building_title"] = Str(unit.Building["title"]),
                ["object_id"] = Long(unit.Complex["id"]),
                ["ext_object_id"] = Long(unit.Complex["id"]),
                ["object_title"] = Str(unit.Complex["title"]),
                ["dev_header"] = Str(unit.Complex["dev_header"]),
                ["entrance"] = Str(unit.Flat["entrance"]),
                ["floor"] = unit.Floor.ToString(Invariant),
                ["floors"] = Str(unit.Building["floors"]),
                ["studio"] = Bool(unit.Flat["studio"]),
                ["num_rooms"] = Str(unit.Flat["num_rooms"]),
                ["number"] = Str(unit.Flat["number"]),
                ["totalcost"] = Str(unit.Flat["totalcost"]),
                ["area"] = Str(unit.Complex["area_name"]),
                ["area_all"] = Str(unit.Flat["area_all"]),
                ["area_living"] = Str(unit.Flat["area_living"]),
                ["area_kitchen"] = Str(unit.Flat["area_kitchen"]),
                ["area_hall"] = Str(unit.Flat["area_hall"]),
                ["ceiling_height"] = Str(unit.Flat["ceiling_height"]),
                ["image"] = FileUrl(request, Str(unit.Flat["image"])),
                ["floor_mage"] = FileUrl(request, Str(unit.Flat["floor_image"])),
                ["date_completion"] = DoneText(unit.Building),
                ["completion_type"] = Str(unit.Building["completion_type"]),
                ["type"] = unit.Type
            });

            JsonObject Blank(ApiRequest request, string key)
            {
                var name = Str((api.Data["cabinet_files"] as JsonObject)?[key]);
                return name == null ? null : new JsonObject { ["url"] = FileUrl(request, name), ["token"] = Guid.NewGuid().ToString("N") };
            }

            JsonArray Texts(IEnumerable<string> values)
                => new JsonArray(values.Where(value => !string.IsNullOrEmpty(value)).Distinct().OrderBy(value => value, StringComparer.Ordinal)
                    .Select(value => (JsonNode)value).ToArray());

            string Money(double value) => value.ToString("#,0", Invariant).Replace(",", " ");

            #endregion
        }
    }
}
