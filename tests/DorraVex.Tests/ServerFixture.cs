using System;
using System.IO;
using System.Threading.Tasks;
using DorraVex.Server;
using Microsoft.AspNetCore.Builder;
using PCLAppConfig;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorraVex.Tests
{
    /// <summary>
    /// Starts the server stand-in on a free loopback port, points the core at it and gives the
    /// device stand-ins a data folder of their own.
    /// </summary>
    public sealed class ServerFixture : IAsyncLifetime
    {
        private WebApplication _server;

        public StringWriter ServerLog { get; } = new StringWriter();

        public string Address { get; private set; }

        public async Task InitializeAsync()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "dorravex-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("ESSENTIALS_DATA_DIR", dataFolder);
            _server = ServerApp.Create(0, TextWriter.Synchronized(ServerLog));
            await _server.StartAsync();
            Address = ServerApp.Address(_server);
            ConfigurationManager.AppSettings["ServerUrl"] = Address;
        }

        /// <summary>
        /// Starts a test from a device that has never signed in.
        /// </summary>
        public void ForgetDevice()
        {
            Preferences.Clear();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
        }

        public async Task DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
        }
    }

    [CollectionDefinition(Name)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
        public const string Name = "server";
    }
}
