// Stand-in for the DorraVex backend: an ASP.NET Core minimal API on 127.0.0.1 at the port its
// command line gives (0 or none picks a free one), serving the seed in data.json.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DorraVex.Server
{
    public static class ServerApp
    {
        public static WebApplication Create(int port, TextWriter log, string dataPath = null)
        {
            dataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            var data = (JsonObject)JsonNode.Parse(File.ReadAllText(dataPath));
            var api = new Api(data, log);
            Endpoints.MapAll(api);

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            app.MapPost("/api/{name}", (HttpContext context, string name) => api.Handle(context, name));
            app.MapPost("/api-test/{name}", (HttpContext context, string name) => api.Handle(context, name));
            // getBlackListAgent is called with GET.
            app.MapGet("/api/{name}", (HttpContext context, string name) => api.Handle(context, name));
            app.MapGet("/api-test/{name}", (HttpContext context, string name) => api.Handle(context, name));
            return app;
        }

        /// <summary>
        /// The address the started server listens on, e.g. http://127.0.0.1:5123/.
        /// </summary>
        public static string Address(WebApplication app)
            => app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                   .Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";

        public static async Task Main(string[] args)
        {
            var port = args.Length > 0 && int.TryParse(args[0], out var given) ? given : 0;
            var app = Create(port, Console.Out);
            await app.StartAsync();
            Console.WriteLine($"[server] listening on {Address(app)}");
            await app.WaitForShutdownAsync();
        }
    }
}
