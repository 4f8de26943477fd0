// Stand-in for the DorraVex backend: the part every endpoint shares. Each name is served as
// POST api/<name> and api-test/<name>; the body is the request's JSON and the answer is the
// {"result": ...} / {"error": {"code", "message"}} envelope the core's DTOs read. Access tokens come
// from receiveJ; an unknown one gets error 401 (file links are served without one). Endpoints for
// a signed-in agent also need a session token (X-TOKEN) from a confirmed login; without one they
// answer error 105.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace DorraVex.Server
{
    public class ApiError : Exception
    {
        public ApiError(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }

    public class ApiRequest
    {
        public ApiRequest(JsonObject body, string agentId, HttpRequest http)
        {
            Body = body;
            AgentId = agentId;
            Http = http;
        }

        public JsonObject Body { get; }

        /// <summary>
        /// The signed-in agent, or null on an open endpoint without a session.
        /// </summary>
        public string AgentId { get; }

        public HttpRequest Http { get; }

        public string Text(string name) => Body[name] is JsonValue value ? value.ToString() : null;

        public long? Number(string name) => long.TryParse(Text(name), out var number) ? number : (long?)null;

        public double? Decimal(string name) => double.TryParse(Text(name), System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out var number) ? number : (double?)null;

        public string Required(string name)
        {
            var value = Text(name);
            if (string.IsNullOrWhiteSpace(value))
                throw new ApiError(400, $"Не передан параметр {name}");
            return value;
        }
    }

    /// <summary>
    /// A file answer: the bytes with a Content-Disposition file name.
    /// </summary>
    public class FileResult
    {
        public FileResult(string fileName, byte[] content)
        {
            FileName = fileName;
            Content = content;
        }

        public string FileName { get; }

        public byte[] Content { get; }
    }

    public class Api
    {
        private readonly Dictionary<string, (bool NeedsSession, Func<ApiRequest, object> Handler)> _handlers =
            new Dictionary<string, (bool, Func<ApiRequest, object>)>(StringComparer.Ordinal);
        private readonly HashSet<string> _public = new HashSet<string>(StringComparer.Ordinal);
        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        private static readonly JsonNodeOptions CaseInsensitive = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        private static readonly JsonSerializerOptions JsonOptions =
            new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, TypeInfoResolver = new DefaultJsonTypeInfoResolver() };

        public Api(JsonObject data, TextWriter log)
        {
            Data = data;
            Log = log;
        }

        /// <summary>
        /// The seed data; what endpoints add, change or remove stays for the run.
        /// </summary>
        public JsonObject Data { get; }

        public TextWriter Log { get; }

        public object Lock { get; } = new object();

        public void Open(string name, Func<ApiRequest, object> handler) => _handlers[name] = (false, handler);

        public void Agent(string name, Func<ApiRequest, object> handler) => _handlers[name] = (true, handler);

        /// <summary>
        /// Served without an access token: receiveJ itself, and the file links that image and web
        /// views open as plain addresses.
        /// </summary>
        public void Public(string name, Func<ApiRequest, object> handler)
        {
            _handlers[name] = (false, handler);
            _public.Add(name);
        }

        public string NewAccessToken()
        {
            var token = Guid.NewGuid().ToString("N");
            lock (Lock)
                _accessTokens.Add(token);
            return token;
        }

        public string NewSession(string agentId)
        {
            var token = Guid.NewGuid().ToString("N");
            lock (Lock)
                _sessions[token] = agentId;
            return token;
        }

        public void EndSession(string token)
        {
            lock (Lock)
                _sessions.Remove(token);
        }

        public JsonArray Table(string name)
        {
            if (!(Data[name] is JsonArray table))
                Data[name] = table = new JsonArray();
            return table;
        }

        public async Task Handle(HttpContext context, string name)
        {
            JsonObject body;
            using (var reader = new StreamReader(context.Request.Body))
            {
                var text = await reader.ReadToEndAsync();
                body = string.IsNullOrWhiteSpace(text) ? new JsonObject(CaseInsensitive)
                    : JsonNode.Parse(text, CaseInsensitive) as JsonObject ?? new JsonObject(CaseInsensitive);
            }

            object answer;
            int status;
            try
            {
                answer = Dispatch(context.Request, name, body);
                status = StatusCodes.Status200OK;
            }
            catch (ApiError error)
            {
                answer = Envelope(null, error);
                status = error.Code == 401 ? StatusCodes.Status401Unauthorized
                    : error.Code == 404 ? StatusCodes.Status404NotFound
                    : StatusCodes.Status200OK;
            }

            context.Response.StatusCode = status;
            if (answer is FileResult file)
            {
                context.Response.ContentType = "application/octet-stream";
                context.Response.Headers["Content-Disposition"] = $"attachment; filename=\"{Uri.EscapeDataString(file.FileName)}\"";
                await context.Response.Body.WriteAsync(file.Content);
                return;
            }

            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(((JsonNode)answer).ToJsonString(JsonOptions));
        }

        private object Dispatch(HttpRequest http, string name, JsonObject body)
        {
            if (!_handlers.TryGetValue(name, out var endpoint))
                throw new ApiError(404, $"Метод {name} не найден");

            string agentId = null;
            lock (Lock)
            {
                if (!_public.Contains(name) && !_accessTokens.Contains(http.Headers["X-Application-J"].ToString()))
                    throw new ApiError(401, "Токен доступа недействителен");
                _sessions.TryGetValue(http.Headers["X-TOKEN"].ToString(), out agentId);
            }

            if (endpoint.NeedsSession && agentId == null)
                throw new ApiError(105, "Сессия завершена, войдите снова");

            object result;
            lock (Lock)
                result = endpoint.Handler(new ApiRequest(body, agentId, http));
            return result is FileResult ? result : Envelope(result as JsonNode ?? JsonValue.Create(result), null);
        }

        private static JsonObject Envelope(JsonNode result, ApiError error)
        {
            // Seed nodes already belong to the data, so a copy is sent.
            return error == null
                ? new JsonObject { ["result"] = result?.Parent != null ? result.DeepClone() : result }
                : new JsonObject { ["error"] = new JsonObject { ["code"] = error.Code, ["message"] = error.Message } };
        }
    }
}
