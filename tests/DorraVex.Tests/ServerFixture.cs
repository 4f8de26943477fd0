using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Host;
using DorraVex.Server;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PCLAppConfig;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorraVex.Tests
{
    /// <summary>
    /// Starts the server stand-in on a free loopback port, gives the device stand-ins a data folder
    /// of their own, and composes the app through the host's composition, with the console's
    /// answers taken from Answers and what it writes kept in Screen.
    /// </summary>
    public sealed class ServerFixture : IAsyncLifetime
    {
        private WebApplication _server;

        public StringWriter ServerLog { get; } = new StringWriter();

        public ScriptedInput Answers { get; } = new ScriptedInput();

        public StringWriter Screen { get; private set; } = new StringWriter();

        public ConsolePresenter Presenter { get; } = new ConsolePresenter();

        public IMvxNavigationService Navigation => Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        public async Task InitializeAsync()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "dorravex-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("ESSENTIALS_DATA_DIR", dataFolder);
            _server = ServerApp.Create(0, TextWriter.Synchronized(ServerLog));
            await _server.StartAsync();
            Composition.Compose(Presenter, Answers, TextWriter.Synchronized(Screen));
            ConfigurationManager.AppSettings["ServerUrl"] = ServerApp.Address(_server);
        }

        /// <summary>
        /// Starts a test from a device that has never signed in, with no screen open.
        /// </summary>
        public void ForgetDevice()
        {
            foreach (var screen in Presenter.Screens.Reverse())
                Presenter.Close(screen);
            Preferences.Clear();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Answers.Clear();
            Screen.GetStringBuilder().Clear();
        }

        /// <summary>
        /// Signs the seed agent in by phone, reading the code from the server's console.
        /// </summary>
        public async Task SignIn(string phone = "79001234567")
        {
            var login = Mvx.IoCProvider.Resolve<ILoginManager>();
            await login.ReceiveCodeByPhoneNumberAsync(phone);
            await login.ConfirmPhoneAsync(LastCode(phone), phone);
        }

        public string LastCode(string phoneOrEmail)
            => Regex.Matches(ServerLog.ToString(), $@"code for {Regex.Escape(phoneOrEmail)}: (\d+)").Last().Groups[1].Value;

        /// <summary>
        /// Opens a screen as a navigation would and waits for its initialisation.
        /// </summary>
        public async Task<TViewModel> Open<TViewModel>() where TViewModel : class, IMvxViewModel
        {
            await Navigation.Navigate<TViewModel>();
            return await Shown<TViewModel>();
        }

        public async Task<TViewModel> Open<TViewModel, TParameter>(TParameter parameter) where TViewModel : class, IMvxViewModel<TParameter>
        {
            await Navigation.Navigate<TViewModel, TParameter>(parameter);
            return await Shown<TViewModel>();
        }

        /// <summary>
        /// Waits until a screen of this type is on top and initialised.
        /// </summary>
        public async Task<TViewModel> Shown<TViewModel>(int seconds = 15) where TViewModel : class, IMvxViewModel
        {
            await Until(() => Presenter.Top is TViewModel, seconds);
            var screen = (TViewModel)Presenter.Top;
            if (screen.InitializeTask != null)
                await screen.InitializeTask;
            return screen;
        }

        public static async Task Until(Func<bool> condition, int seconds = 15)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("the condition did not come true in time");
                await Task.Delay(20);
            }
        }

        public async Task DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
        }
    }

    /// <summary>
    /// The user's answers to dialogs and sheets, in order; none left is a dismissal.
    /// </summary>
    public sealed class ScriptedInput : TextReader
    {
        private readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();

        public void Add(params string[] lines)
        {
            foreach (var line in lines)
                _lines.Enqueue(line);
        }

        public void Clear() => _lines.Clear();

        public override string ReadLine() => _lines.TryDequeue(out var line) ? line : null;
    }

    [CollectionDefinition(Name)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
        public const string Name = "server";
    }
}
