// Stand-in for the DorraVex backend: the mortgage calculator (the seed's banks and programs, and a
// payment schedule computed from the request with its early repayments and rate changes), the
// mortgage memos, FAQ and video lessons, and for the signed-in agent the mortgage requests: a
// request for a client and a flat, its questionnaire by the request's token, the documents,
// sending it to the banks whose programs lend on the flat, and the banks' answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        private static readonly CultureInfo Russian = CultureInfo.GetCultureInfo("ru-RU");

        /// <summary>
        /// Status texts of a mortgage request by the app's MortgageStatus numbers.
        /// </summary>
        private static readonly Dictionary<long, string> MortgageStatusTexts = new Dictionary<long, string>
        {
            [1] = "На рассмотрении в банках",
            [2] = "Ожидает подписи клиента",
            [3] = "Заполнение заявки",
            [4] = "Подписана клиентом",
            [5] = "Требует исправления",
            [6] = "Одобрена"
        };

        private const long MortgageFilling = 3;
        private const long MortgageInBanks = 1;

        static partial void MapMortgage(Api api)
        {
            // Schedules, memos and document photos, served by getMortgageFile.
            var store = new FileStore();
            var documentIds = 0;

            #region Calculator

            api.Open("getBankList", request => new JsonObject
            {
                ["banks"] = new JsonArray(api.Table("mortgage_banks").OfType<JsonObject>().Select(bank => (JsonNode)new JsonObject
                {
                    ["id"] = Long(bank["id"]),
                    ["name"] = Str(bank["name"]),
                    ["logo"] = FileUrl(request, Str(bank["logo"])),
                    ["text"] = BankText(api, bank)
                }).ToArray())
            });
            api.Open("getBankProgramList", request => new JsonObject
            {
                ["programs"] = new JsonArray(ProgramsOf(api, BankOf(api, request.Number("id"))).Select(program => (JsonNode)new JsonObject
                {
                    ["id"] = Long(program["id"]),
                    ["name"] = Str(program["program_name"]),
                    ["rate"] = $"от {Dbl(program["rate"]).ToString("0.##", Russian)} %",
                    ["pay"] = $"взнос от {Long(program["min_down_payment"])} %"
                }).ToArray())
            });
            api.Open("getBankProgram", request =>
            {
                var bank = BankOf(api, request.Number("bankId"));
                var program = ProgramsOf(api, bank).FirstOrDefault(item => Long(item["id"]) == request.Number("programId"))
                              ?? throw new ApiError(404, "Программа не найдена");
                var rate = Dbl(program["rate"]).ToString(Invariant);
                return new JsonObject
                {
                    ["program"] = new JsonObject
                    {
                        ["id"] = Long(program["id"]),
                        ["name"] = Str(program["program_name"]),
                        ["bank_id"] = Str(bank["id"]),
                        ["rate_rub_from"] = rate,
                        ["rate_rub_to"] = rate,
                        ["min_pay"] = Str(program["min_down_payment"]),
                        ["period"] = Str(program["max_period"])
                    }
                };
            });
            api.Open("newMortgageCalculator", request => Calculate(request, store));

            #endregion

            #region Memos, FAQ and video lessons

            api.Open("getMemosList", request =>
            {
                var memos = api.Table("memos").OfType<JsonObject>().ToList();
                return new JsonObject
                {
                    ["banks"] = new JsonArray(api.Table("mortgage_banks").OfType<JsonObject>()
                        .Where(bank => memos.Any(memo => Numbers(memo["bank_ids"]).Contains(Long(bank["id"]) ?? 0)))
                        .Select(bank => (JsonNode)new JsonObject
                        {
                            ["id"] = Str(bank["id"]),
                            ["name"] = Str(bank["name"]),
                            ["icon"] = Str(bank["logo"])
                        }).ToArray()),
                    ["sections"] = new JsonArray(api.Table("memo_sections").OfType<JsonObject>().Select(section => (JsonNode)new JsonObject
                    {
                        ["id"] = Str(section["id"]),
                        ["title"] = Str(section["title"]),
                        ["priority"] = Str(section["priority"])
                    }).ToArray()),
                    ["memos"] = new JsonArray(memos.Select(memo =>
                    {
                        var name = $"memo_{Str(memo["id"])}.pdf";
                        if (!store.Files.ContainsKey(name))
                        {
                            store.Files[name] = Pdf(Str(memo["title"]), (memo["text"] as JsonArray ?? new JsonArray()).Select(Str));
                            store.Tokens[name] = Guid.NewGuid().ToString("N");
                        }
                        return (JsonNode)new JsonObject
                        {
                            ["id"] = Str(memo["id"]),
                            ["title"] = Str(memo["title"]),
                            ["fileId"] = Str(memo["id"]),
                            ["fileExt"] = "pdf",
                            ["fileSize"] = store.Files[name].Length.ToString(Invariant),
                            ["fileDate"] = Str(memo["date"]),
                            ["sectionId"] = Str(memo["section_id"]),
                            ["bankIds"] = new JsonArray(Numbers(memo["bank_ids"]).Select(id => (JsonNode)id.ToString(Invariant)).ToArray()),
                            ["url"] = MortgageFileUrl(request, name),
                            ["bearer_token"] = store.Tokens[name]
                        };
                    }).ToArray())
                };
            });
            api.Public("getMortgageFile", request => GetFile(api, request, store));

            api.Open("getListVideoCategories", request => new JsonArray(api.Table("video_categories").OfType<JsonObject>()
                .Select(category => (JsonNode)new JsonObject { ["id"] = Str(category["id"]), ["title"] = Str(category["title"]) }).ToArray()));
            api.Open("getVideoByCategory", request =>
            {
                var category = api.Table("video_categories").OfType<JsonObject>().FirstOrDefault(item => Str(item["id"]) == request.Text("Id"))
                               ?? throw new ApiError(404, "Категория не найдена");
                return category["videos"]?.DeepClone() ?? new JsonArray();
            });

            #endregion

            #region Requests

            api.Open("getMortgageDirectory", request =>
            {
                var directory = new JsonObject();
                foreach (var list in api.Data["mortgage_directory"] as JsonObject ?? new JsonObject())
                    directory[list.Key] = new JsonArray((list.Value as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                        .Select(item => (JsonNode)new JsonObject { ["Id"] = Long(item["Id"]), ["Name"] = Str(item["Name"]) }).ToArray());
                return directory;
            });

            api.Agent("mortgageStatus", request =>
            {
                var unit = UnitOf(api, request.Number("flatId"), "flat", "Квартира не найдена");
                var phone = Digits(request.Text("clientPhone"));
                if (phone.Length != 11)
                    throw new ApiError(400, "Телефон клиента указан неверно");
                var clients = api.Table("clients");
                var client = clients.OfType<JsonObject>()
                    .FirstOrDefault(item => Str(item["agent_id"]) == request.AgentId && Digits(Str(item["phone"])) == phone);
                // A phone the agent has no client for becomes a new client; the registration names it.
                if (client == null)
                {
                    client = new JsonObject
                    {
                        ["id"] = NextId(clients),
                        ["agent_id"] = request.AgentId,
                        ["name"] = string.Empty,
                        ["phone"] = phone,
                        ["date_add"] = DateTime.Now.ToString("yyyy-MM-dd", Invariant)
                    };
                    clients.Add(client);
                }
                // One request per client and flat.
                var requested = MortgageRequests(api, request).Any(item => Long(item["client_id"]) == Long(client["id"]) && Long(item["flat_id"]) == unit.Id);
                return new JsonObject { ["status"] = !requested, ["client_id"] = Long(client["id"]) };
            });
            api.Agent("mortgageReg", request =>
            {
                var client = api.Table("clients").OfType<JsonObject>()
                                 .FirstOrDefault(item => Str(item["agent_id"]) == request.AgentId && Long(item["id"]) == request.Number("client_id"))
                             ?? throw new ApiError(404, "Клиент не найден");
                var unit = UnitOf(api, request.Number("flat_id"), "flat", "Квартира не найдена");
                var fullName = request.Required("full_name").Trim();
                if (MortgageRequests(api, request).Any(item => Long(item["client_id"]) == Long(client["id"]) && Long(item["flat_id"]) == unit.Id))
                    return new JsonObject { ["status"] = false };
                if (string.IsNullOrEmpty(Str(client["name"])))
                    client["name"] = fullName;
                var requests = api.Table("mortgage_requests");
                var token = Guid.NewGuid().ToString("N");
                requests.Add(new JsonObject
                {
                    ["id"] = NextId(requests),
                    ["token"] = token,
                    ["agent_id"] = request.AgentId,
                    ["client_id"] = Long(client["id"]),
                    ["flat_id"] = unit.Id,
                    ["full_name"] = fullName,
                    ["date"] = DateTime.Now.ToString("yyyy-MM-dd", Invariant),
                    ["status"] = MortgageFilling
                });
                api.Log.WriteLine($"[server] mortgage request for flat {unit.Id} registered for client {Long(client["id"])}");
                return new JsonObject { ["status"] = true, ["token"] = token };
            });
            api.Agent("getMortgageReg", request =>
            {
                var row = MortgageRequestOf(api, request);
                return new JsonObject { ["client_id"] = Long(row["client_id"]), ["flat_id"] = Long(row["flat_id"]), ["full_name"] = Str(row["full_name"]) };
            });
            api.Agent("mortgageGetReqs", request => new JsonArray(MortgageRequests(api, request)
                .OrderByDescending(row => Long(row["id"]))
                .Select(row => (JsonNode)new JsonObject
                {
                    ["id"] = Str(row["id"]),
                    ["token"] = Str(row["token"]),
                    ["date"] = Str(row["date"]),
                    ["client_name"] = Str(row["full_name"]),
                    ["flat"] = UnitOf(api, Long(row["flat_id"]), null, null) is Unit unit ? UnitTitle(unit) : null,
                    ["mikodp"] = Str(row["mikodp"]),
                    ["mrkodp"] = Str(row["mrkodp"]),
                    ["status_text"] = MortgageStatusTexts.TryGetValue(Long(row["status"]) ?? 0, out var text) ? text : null,
                    ["status"] = Long(row["status"])
                }).ToArray()));
            api.Agent("mortgageGetBankReqs", request =>
            {
                var row = MortgageRequestOf(api, request);
                return new JsonArray(api.Table("mortgage_bank_requests").OfType<JsonObject>()
                    .Where(item => Long(item["request_id"]) == Long(row["id"]))
                    .Select(item => (JsonNode)new JsonObject
                    {
                        ["id"] = Long(item["id"]),
                        ["send_date"] = Str(item["send_date"]),
                        ["bank"] = Long(item["bank"]),
                        ["bank_name"] = Str(item["bank_name"]),
                        ["status"] = Long(item["status"]),
                        ["status_name"] = Str(item["status_name"]),
                        ["type"] = Str(item["type"])
                    }).ToArray());
            });

            // The questionnaire: each section is kept on the request as it was sent.
            void Section(string get, string set, string key, Action<ApiRequest> check, params string[] fields)
            {
                api.Agent(get, request => MortgageRequestOf(api, request)[key]);
                api.Agent(set, request =>
                {
                    var row = EditableMortgageRequest(api, request);
                    check?.Invoke(request);
                    row[key] = new JsonObject(fields.Select(field => KeyValuePair.Create(field, request.Body[field]?.DeepClone())));
                    return true;
                });
            }

            Section("getMortgagePersonalData", "setPersonalData", "personal", request =>
                {
                    if (!string.IsNullOrEmpty(request.Text("email")) && !Regex.IsMatch(request.Text("email"), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                        throw new ApiError(400, "Неверный формат e-mail");
                },
                "name", "surname", "patronymic", "birthday", "sex", "nationality", "phone", "email", "surname_change", "surname_new", "surname_date");
            Section("getEducation", "addEducation", "education", null, "education_type", "org_name");
            Section("getExperience", "experience", "experience", null, "all_exp", "count_work_place", "verified_income", "extra_income", "serially_income");
            Section("getFamily", "family", "family", null, "status", "child", "contract", "child_count");
            Section("getMortgagePassport", "mortgageSetPassport", "passport", request =>
                {
                    CheckDigits(request, "seria_doc", 4, "Серия паспорта должна состоять из 4 цифр");
                    CheckDigits(request, "num_doc", 6, "Номер паспорта должен состоять из 6 цифр");
                    CheckDigits(request, "kod_podrazd", 6, "Код подразделения должен состоять из 6 цифр");
                    CheckDigits(request, "inn", 12, "ИНН должен состоять из 12 цифр");
                    CheckDigits(request, "snils", 11, "СНИЛС должен состоять из 11 цифр");
                },
                "seria_doc", "num_doc", "issued_by", "date_ofIssue", "kod_podrazd", "adress_reg", "actual_adress", "inn", "snils");
            Section("getCreditInfo", "setCredit", "credit", request =>
                {
                    var cost = Money(request.Text("cost"));
                    var sum = Money(request.Text("sum"));
                    if (cost != null && sum != null && sum > cost)
                        throw new ApiError(400, "Сумма кредита не может быть больше стоимости квартиры");
                },
                "city", "target", "cost", "sum", "subsidy", "subsidy_sum", "maternal_capital", "maternal_sum", "bank", "program",
                "insurance_life", "insurance_property", "return_method", "payment_date");

            // Lists of the questionnaire: an item without an id is added, one with an id replaced.
            void SectionList(string get, string add, string delete, string key, string required, string missing, Action<ApiRequest> check, params string[] fields)
            {
                api.Agent(get, request => MortgageRequestOf(api, request)[key] ?? new JsonArray());
                api.Agent(add, request =>
                {
                    var row = EditableMortgageRequest(api, request);
                    if (string.IsNullOrWhiteSpace(request.Text(required)))
                        throw new ApiError(400, missing);
                    check?.Invoke(request);
                    if (!(row[key] is JsonArray items))
                        row[key] = items = new JsonArray();
                    var item = new JsonObject(fields.Select(field => KeyValuePair.Create(field, request.Body[field]?.DeepClone())));
                    var existing = request.Number("id") is long id
                        ? items.OfType<JsonObject>().FirstOrDefault(element => Long(element["id"]) == id) ?? throw new ApiError(404, "Запись не найдена")
                        : null;
                    item["id"] = existing != null ? Long(existing["id"]) : NextId(items);
                    if (existing != null)
                        items[items.IndexOf(existing)] = item;
                    else
                        items.Add(item);
                    return true;
                });
                if (delete == null)
                    return;
                api.Agent(delete, request =>
                {
                    var row = EditableMortgageRequest(api, request);
                    var items = row[key] as JsonArray ?? new JsonArray();
                    var item = items.OfType<JsonObject>().FirstOrDefault(element => Long(element["id"]) == request.Number("id"))
                               ?? throw new ApiError(404, "Запись не найдена");
                    items.Remove(item);
                    return true;
                });
            }

            SectionList("getPlaceWork", "addPlaceWork", "deletePlaceWork", "work_places", "org_name", "Не указано название организации",
                request => CheckDigits(request, "org_inn", 10, "ИНН организации должен состоять из 10 или 12 цифр", 12),
                "employment", "org_name", "position", "experience", "income", "org_inn", "type_owner", "field_activity", "staff_count",
                "org_age", "address", "org_www", "org_phone");
            SectionList("getEstate", "addEstate", "deleteEstate", "estates", "name", "Не указано название имущества", null,
                "name", "comment", "region", "buy_year", "bank_burden");
            SectionList("getTransport", "addTransport", "deleteTransport", "transports", "name", "Не указано название транспорта", null,
                "name", "comment", "region", "buy_year", "bank_burden");
            SectionList("getMortgageAnk", "mortgageGetAnk", null, "co_borrowers", "full_name", "Не указаны ФИО созаёмщика",
                request => CheckDigits(request, "inn", 12, "ИНН созаёмщика должен состоять из 12 цифр"),
                "full_name", "reister_adress", "actual_adress", "inn", "snils");

            api.Agent("getMortgageDoc", request => new JsonArray((MortgageRequestOf(api, request)["documents"] as JsonArray ?? new JsonArray())
                .OfType<JsonObject>().Select(document => (JsonNode)new JsonObject
                {
                    ["id"] = Str(document["id"]),
                    ["type_id"] = Long(document["type_id"]),
                    ["preview"] = MortgageFileUrl(request, Str(document["file"]))
                }).ToArray()));
            api.Agent("mortgageGetDoc", request =>
            {
                var row = EditableMortgageRequest(api, request);
                var typeId = request.Number("type");
                if (!DirectoryList(api, "type_doc").Any(type => Long(type["Id"]) == typeId))
                    throw new ApiError(400, "Неизвестный тип документа");
                byte[] content;
                try
                {
                    content = Convert.FromBase64String(request.Required("filebase64"));
                }
                catch (FormatException)
                {
                    throw new ApiError(400, "Файл не прочитан");
                }
                var extension = content.Take(8).SequenceEqual(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }) ? "png"
                    : content.Length > 3 && content[0] == 0xFF && content[1] == 0xD8 && content[2] == 0xFF ? "jpg"
                    : throw new ApiError(400, "Документ должен быть фотографией в формате JPEG или PNG");
                if (!(row["documents"] is JsonArray documents))
                    row["documents"] = documents = new JsonArray();
                var id = ++documentIds;
                var file = $"mortgage_doc_{id}.{extension}";
                store.Files[file] = content;
                documents.Add(new JsonObject { ["id"] = id.ToString(Invariant), ["type_id"] = typeId, ["file"] = file });
                return new JsonObject { ["id"] = id.ToString(Invariant), ["preview"] = MortgageFileUrl(request, file) };
            });
            api.Agent("deleteMortgageDoc", request =>
            {
                var row = EditableMortgageRequest(api, request);
                var documents = row["documents"] as JsonArray ?? new JsonArray();
                var document = documents.OfType<JsonObject>().FirstOrDefault(item => Str(item["id"]) == request.Text("documentId"))
                               ?? throw new ApiError(404, "Документ не найден");
                documents.Remove(document);
                store.Files.Remove(Str(document["file"]));
                return true;
            });

            api.Agent("fillStatusMortgage", request => FillStatus(api, MortgageRequestOf(api, request)));

            api.Agent("saveData", request =>
            {
                var row = EditableMortgageRequest(api, request);
                var status = FillStatus(api, row);
                if (new[] { "Personal", "Work", "Passport", "Documents", "Credit" }.Any(section => Long(status[section]) != 100))
                    throw new ApiError(400, "Заявка заполнена не полностью");

                // The banks whose programs lend on the flat with the down payment the credit
                // leaves; each gets the request for its cheapest program.
                var unit = UnitOf(api, Long(row["flat_id"]), "flat", "Квартира не найдена");
                var credit = Money(Str(row["credit"]?["sum"]));
                var filter = credit == null ? new JsonObject() : new JsonObject { ["down_payment"] = unit.Cost - credit.Value };
                var offers = Offers(api, unit, filter).Where(offer => offer.Bank != null)
                    .GroupBy(offer => Long(offer.Bank["id"]))
                    .Select(group => group.OrderBy(offer => Dbl(offer.Program["rate"])).First())
                    .ToList();
                if (offers.Count == 0)
                    throw new ApiError(400, "Ни один банк не кредитует эту квартиру на таких условиях");

                var bankRequests = api.Table("mortgage_bank_requests");
                foreach (var offer in offers)
                    bankRequests.Add(new JsonObject
                    {
                        ["id"] = NextId(bankRequests),
                        ["request_id"] = Long(row["id"]),
                        ["bank"] = Long(offer.Bank["id"]),
                        ["bank_name"] = Str(offer.Bank["name"]),
                        ["send_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", Invariant),
                        ["status"] = 1,
                        ["status_name"] = "Отправлена в банк",
                        ["type"] = Str(offer.Program["program_name"])
                    });

                // The mortgage manager with the fewest requests takes this one.
                var requests = api.Table("mortgage_requests").OfType<JsonObject>().ToList();
                var manager = api.Table("mortgage_managers").OfType<JsonObject>()
                    .OrderBy(item => requests.Count(other => Str(other["mikodp"]) == Str(item["name"]))).FirstOrDefault();
                var agent = Agent(api, request);
                row["mikodp"] = Str(manager?["name"]);
                row["mrkodp"] = $"{Str(agent?["last_name"])} {Str(agent?["first_name"])}".Trim();
                row["status"] = MortgageInBanks;
                api.Log.WriteLine($"[server] mortgage request {Long(row["id"])} sent to {offers.Count} banks");
                return true;
            });

            #endregion
        }

        #region Mortgage calculator

        private static JsonObject BankOf(Api api, long? id)
            => api.Table("mortgage_banks").OfType<JsonObject>().FirstOrDefault(bank => Long(bank["id"]) == id)
               ?? throw new ApiError(404, "Банк не найден");

        private static IEnumerable<JsonObject> ProgramsOf(Api api, JsonObject bank)
            => api.Table("mortgage_programs").OfType<JsonObject>().Where(program => Long(program["bank_id"]) == Long(bank["id"]));

        private static string BankText(Api api, JsonObject bank)
        {
            var programs = ProgramsOf(api, bank).ToList();
            return programs.Count == 0 ? null
                : $"Ставка от {programs.Min(program => Dbl(program["rate"])).ToString("0.##", Russian)} %, " +
                  $"взнос от {programs.Min(program => Long(program["min_down_payment"]))} %";
        }

        private sealed class ScheduleRow
        {
            public int Month;
            public double Debt;
            public double Interest;
            public double Balance;
            public double Payment;
            public double? NewRate;
            public double? Prepayment;
            public string Method;
            public string Note;
        }

        /// <summary>
        /// The annuity schedule from the month after this one, keyed as the app counts months
        /// (from January of this year). A condition in a month (prepayment_amount, new_rate,
        /// conversion_method 2 to shorten the term, else to lower the payment) applies after that
        /// month's payment.
        /// </summary>
        private static List<ScheduleRow> Schedule(double credit, double rate, int period, IReadOnlyList<JsonObject> conditions)
        {
            var rows = new List<ScheduleRow>();
            var balance = credit;
            var monthlyRate = rate / 1200;
            var remaining = period;
            var payment = Annuity(balance, monthlyRate, remaining);
            for (var month = DateTime.Today.Month + 1; balance > 0.005 && remaining > 0; month++)
            {
                var interest = Math.Round(balance * monthlyRate, 2);
                var debt = remaining == 1 ? balance : Math.Min(Math.Round(payment - interest, 2), balance);
                balance = Math.Round(balance - debt, 2);
                remaining--;
                var row = new ScheduleRow { Month = month, Interest = interest, Debt = debt, Payment = Math.Round(interest + debt, 2) };

                var condition = conditions.LastOrDefault(item => Long(item["month"]) == month);
                if (condition != null && balance > 0.005)
                {
                    var prepayment = Math.Min(Math.Round(Dbl(condition["prepayment_amount"]), 2), balance);
                    var newRate = Dbl(condition["new_rate"]);
                    var rateChanged = newRate > 0 && Math.Abs(newRate - rate) > 1e-6;
                    var shortenTerm = Long(condition["conversion_method"]) == 2;
                    if (prepayment > 0)
                    {
                        balance = Math.Round(balance - prepayment, 2);
                        row.Payment = Math.Round(row.Payment + prepayment, 2);
                        row.Prepayment = prepayment;
                    }
                    if (rateChanged)
                    {
                        rate = newRate;
                        monthlyRate = rate / 1200;
                        row.NewRate = rate;
                    }
                    if (prepayment > 0 || rateChanged)
                    {
                        row.Method = prepayment > 0 ? (shortenTerm ? "Срок кредита" : "Платеж") : "Новая ставка";
                        if (balance > 0.005)
                        {
                            if (shortenTerm && payment > balance * monthlyRate)
                                remaining = MonthsToRepay(balance, monthlyRate, payment);
                            else
                                payment = Annuity(balance, monthlyRate, remaining);
                        }
                        row.Note = (prepayment > 0 ? $"Досрочный платёж {prepayment.ToString("#,##0.##", Russian)} ₽. " : string.Empty)
                                   + (rateChanged ? $"Ставка {rate.ToString("0.##", Russian)} %. " : string.Empty)
                                   + (shortenTerm ? "Срок уменьшен." : "Платёж уменьшен.");
                    }
                }

                row.Balance = balance;
                rows.Add(row);
            }
            return rows;
        }

        private static double Annuity(double balance, double monthlyRate, int months)
            => Math.Round(monthlyRate == 0 ? balance / months : balance * monthlyRate / (1 - Math.Pow(1 + monthlyRate, -months)), 2);

        private static int MonthsToRepay(double balance, double monthlyRate, double payment)
            => (int)Math.Ceiling(monthlyRate == 0 ? balance / payment : -Math.Log(1 - balance * monthlyRate / payment) / Math.Log(1 + monthlyRate));

        private static JsonObject Calculate(ApiRequest request, FileStore store)
        {
            var price = request.Decimal("estate_price") ?? 0;
            var downPayment = request.Decimal("down_payment") ?? 0;
            var period = (int)(request.Number("period") ?? 0);
            var rate = request.Decimal("rate") ?? 0;
            if (price <= 0)
                throw new ApiError(400, "Не указана стоимость недвижимости");
            if (downPayment < 0 || downPayment >= price)
                throw new ApiError(400, "Первоначальный взнос должен быть меньше стоимости недвижимости");
            if (period <= 0 || period > 600)
                throw new ApiError(400, "Срок кредита указан неверно");
            if (rate <= 0 || rate > 100)
                throw new ApiError(400, "Процентная ставка указана неверно");

            var credit = price - downPayment;
            var conditions = (request.Body["new_conditions"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            var rows = Schedule(credit, rate, period, conditions);
            var interest = rows.Sum(row => row.Interest);
            var plainInterest = conditions.Count == 0 ? interest : Schedule(credit, rate, period, new JsonObject[0]).Sum(row => row.Interest);

            var schedule = new JsonObject();
            foreach (var row in rows)
                schedule[row.Month.ToString(Invariant)] = new JsonObject
                {
                    ["debt"] = row.Debt,
                    ["precents"] = row.Interest,
                    ["loan_balance"] = row.Balance,
                    ["payment"] = row.Payment,
                    ["new_rate"] = row.NewRate,
                    ["prepayment_amount"] = row.Prepayment,
                    ["conversion_method"] = row.Method,
                    ["note"] = row.Note
                };

            var result = new JsonObject
            {
                ["credit_price"] = credit,
                ["sum_precents"] = Math.Round(interest, 2),
                ["amount_reduced"] = Math.Round(plainInterest - interest, 2),
                ["period_reduced"] = period - rows.Count,
                ["payment_schedule"] = schedule
            };

            if (request.Text("view_pdf") == "true")
            {
                var name = $"mortgage_schedule_{store.Files.Keys.Count(key => key.StartsWith("mortgage_schedule_", StringComparison.Ordinal)) + 1}.pdf";
                var lines = new List<string>
                {
                    $"Стоимость {price.ToString("#,##0", Russian)} руб., взнос {downPayment.ToString("#,##0", Russian)} руб., кредит {credit.ToString("#,##0", Russian)} руб.",
                    $"Ставка {rate.ToString("0.##", Russian)} %, срок {rows.Count} мес., проценты {interest.ToString("#,##0.##", Russian)} руб."
                };
                lines.AddRange(rows.GroupBy(row => DateTime.Today.Year + (row.Month - 1) / 12).Select(year =>
                    $"{year.Key}: платежи {year.Sum(row => row.Payment).ToString("#,##0.##", Russian)} руб., остаток {year.Last().Balance.ToString("#,##0.##", Russian)} руб."));
                store.Files[name] = Pdf("График платежей по ипотеке", lines);
                result["pdf"] = MortgageFileUrl(request, name);
            }
            return result;
        }

        #endregion

        #region Mortgage requests

        private static string MortgageFileUrl(ApiRequest request, string name)
            => string.IsNullOrEmpty(name) ? null : $"{request.Http.Scheme}://{request.Http.Host}/api/getMortgageFile?name={Uri.EscapeDataString(name)}";

        private static IEnumerable<JsonObject> MortgageRequests(Api api, ApiRequest request)
            => api.Table("mortgage_requests").OfType<JsonObject>().Where(row => Str(row["agent_id"]) == request.AgentId);

        /// <summary>
        /// The agent's request by the token in the body.
        /// </summary>
        private static JsonObject MortgageRequestOf(Api api, ApiRequest request)
        {
            var token = request.Required("token");
            return MortgageRequests(api, request).FirstOrDefault(row => Str(row["token"]) == token)
                   ?? throw new ApiError(404, "Заявка не найдена");
        }

        /// <summary>
        /// A request is filled in until it is sent to the banks.
        /// </summary>
        private static JsonObject EditableMortgageRequest(Api api, ApiRequest request)
        {
            var row = MortgageRequestOf(api, request);
            if (Long(row["status"]) != MortgageFilling)
                throw new ApiError(400, "Заявка уже отправлена в банки, изменить её нельзя");
            return row;
        }

        private static IEnumerable<JsonObject> DirectoryList(Api api, string name)
            => ((api.Data["mortgage_directory"] as JsonObject)?[name] as JsonArray ?? new JsonArray()).OfType<JsonObject>();

        /// <summary>
        /// Percent filled of each section of the questionnaire: the share of its required values
        /// that are given (the app counts a section complete at 100).
        /// </summary>
        private static JsonObject FillStatus(Api api, JsonObject row)
        {
            int Percent(JsonNode section, params string[] fields)
                => section is JsonObject values ? 100 * fields.Count(field => Given(values[field])) / fields.Length : 0;

            var personal = row["personal"] as JsonObject;
            var personalFields = new List<string> { "name", "surname", "birthday", "sex", "nationality", "phone", "email" };
            if (Long(personal?["surname_change"]) == 1)
                personalFields.AddRange(new[] { "surname_new", "surname_date" });
            var birthday = DateTime.TryParseExact(Str(personal?["birthday"]), "yyyy-MM-dd", Invariant, DateTimeStyles.None, out var date) ? date : DateTime.MinValue;
            var adult = birthday > DateTime.Today.AddYears(-76) && birthday <= DateTime.Today.AddYears(-18);

            var works = (row["work_places"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            var documents = (row["documents"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            var requiredTypes = DirectoryList(api, "type_doc").Where(type => Bool(type["required"])).Select(type => Long(type["Id"])).ToList();

            var status = new JsonObject
            {
                ["Personal"] = adult ? Percent(personal, personalFields.ToArray()) : Math.Min(Percent(personal, personalFields.ToArray()), 99),
                ["Education"] = Percent(row["education"], "education_type", "org_name"),
                ["Experience"] = Percent(row["experience"], "all_exp", "count_work_place", "verified_income"),
                ["Family"] = Percent(row["family"], "status"),
                ["Work"] = works.Count == 0 ? 0 : Percent(works[0], "employment", "org_name", "position", "income", "org_inn"),
                ["Estate"] = (row["estates"] as JsonArray)?.Count > 0 ? 100 : 0,
                ["Transport"] = (row["transports"] as JsonArray)?.Count > 0 ? 100 : 0,
                ["Passport"] = Percent(row["passport"], "seria_doc", "num_doc", "issued_by", "date_ofIssue", "kod_podrazd", "adress_reg", "inn", "snils"),
                ["Documents"] = requiredTypes.Count == 0 ? 100 : 100 * requiredTypes.Count(type => documents.Any(document => Long(document["type_id"]) == type)) / requiredTypes.Count,
                ["Credit"] = Percent(row["credit"], "city", "target", "cost", "sum", "payment_date")
            };
            status["All"] = new[] { "Personal", "Work", "Passport", "Documents", "Credit" }.Sum(section => Long(status[section]) ?? 0) / 5;
            return status;
        }

        /// <summary>
        /// A value counts as given when it is a non-empty text or a number other than 0.
        /// </summary>
        private static bool Given(JsonNode node)
            => node is JsonValue value && !string.IsNullOrWhiteSpace(value.ToString()) && value.ToString() != "0";

        private static string Digits(string text) => new string((text ?? string.Empty).Where(char.IsDigit).ToArray());

        /// <summary>
        /// A given value must be that many digits (or the other count), spaces and dashes aside.
        /// </summary>
        private static void CheckDigits(ApiRequest request, string field, int count, string message, int otherCount = -1)
        {
            var text = request.Text(field);
            if (string.IsNullOrWhiteSpace(text))
                return;
            var digits = Digits(text);
            if (!Regex.IsMatch(text, @"^[\d\s-]+$") || digits.Length != count && digits.Length != otherCount)
                throw new ApiError(400, message);
        }

        private static double? Money(string text)
            => double.TryParse(Regex.Replace(text ?? string.Empty, @"\s", string.Empty).Replace(',', '.'), NumberStyles.Float, Invariant, out var value)
                ? value : (double?)null;

        private static long NextId(JsonArray table) => (table.OfType<JsonObject>().Select(item => Long(item["id"]) ?? 0).DefaultIfEmpty().Max()) + 1;

        #endregion
    }
}
