using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.Views;
using DroidDevice;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using WorkOrder.Droid.Activities;
using WorkOrder.Helpers;
using Xunit;
using Server = WorkOrderApi;

namespace DroidTests
{
    /// <summary>
    /// Starts the work-order server stand-in on a free port of 127.0.0.1 and points the core's
    /// base URL (WORKORDER_BASE_URL, read once) at it before any manager runs.
    /// </summary>
    public sealed class ServerFixture : IAsyncLifetime
    {
        public WebApplication App;
        public Server.Store Store;
        public string Url;

        public async Task InitializeAsync()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            Environment.SetEnvironmentVariable("WORKORDER_BASE_URL", Url);
            await StartAsync();
        }

        /// <summary>Starts the server again on the same address, with its seeded data.</summary>
        public async Task StartAsync()
        {
            App = Server.Program.Create(new[] { "--urls", Url.TrimEnd('/'), "--Logging:LogLevel:Default=Warning" });
            await App.StartAsync();
            Store = App.Services.GetRequiredService<Server.Store>();
        }

        public async Task DisposeAsync() => await App.StopAsync();
    }

    [CollectionDefinition("droid")]
    public class DroidCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>
    /// Each test starts the app from its launcher on the device, with empty preferences of its
    /// own, online, and stops it at the end.
    /// </summary>
    [Collection("droid")]
    public abstract class DroidTest : IDisposable
    {
        protected readonly ServerFixture Server;
        readonly string dataFolder = Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N"));

        protected DroidTest(ServerFixture server)
        {
            Server = server;
            AppSecurity.Token = null;
            Directory.CreateDirectory(dataFolder);
            Device.DataFolder = dataFolder;
            Device.Online = true;
        }

        protected static void Start() => Device.Start(typeof(MainActivity).Assembly);

        protected static void SignIn(string email, string password, bool rememberMe = false)
        {
            Device.Type("editTextEmailLoginScreen", email);
            Device.Type("editTextPasswordLoginScreen", password);
            if (rememberMe)
            {
                Device.Check("checkboxRememberMe", true);
            }
            Device.Tap("loginButton");
        }

        /// <summary>True when the view is on the screen (itself and its parents visible).</summary>
        protected static bool Shown(string id)
        {
            try
            {
                return Device.Find<View>(id) != null;
            }
            catch (DeviceException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            Device.Stop();
            Directory.Delete(dataFolder, true);
        }
    }
}
