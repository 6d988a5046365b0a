using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using iOSDevice;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using WorkOrder.Helpers;
using WorkOrder.iOS;
using Xunit;
using Server = WorkOrderApi;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iOSTests
{
    /// <summary>
    /// Starts the work-order server stand-in on a free port of 127.0.0.1 and points the core's
    /// base URL (WORKORDER_BASE_URL, read once) at it; the server can be stopped and started
    /// again, freshly seeded, on the same port.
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

        public async Task StartAsync()
        {
            App = Server.Program.Create(new[] { "--urls", Url.TrimEnd('/'), "--Logging:LogLevel:Default=Warning" });
            await App.StartAsync();
            Store = App.Services.GetRequiredService<Server.Store>();
        }

        public async Task StopAsync() => await App.StopAsync();

        public async Task DisposeAsync() => await App.StopAsync();
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>
    /// Each test starts the app on the device from Application.Main's AppDelegate, with fresh
    /// preferences and no token.
    /// </summary>
    [Collection("phone")]
    public abstract class PhoneTest : IDisposable
    {
        protected readonly ServerFixture Server;

        protected PhoneTest(ServerFixture server)
        {
            Server = server;
            AppSecurity.Token = null;
            Phone.DataFolder = Directory.CreateTempSubdirectory("ios-tests").FullName;
            Phone.Online = true;
            Phone.Launch(typeof(AppDelegate));
        }

        public void Dispose()
        {
            Phone.Stop();
            Phone.Online = true;
        }

        protected static void SignIn(string email, string password)
        {
            Phone.Type("emailAddressTextField", email);
            Phone.Type("passwordTextField", password);
            Phone.Action("SignInButton_TouchUpInside");
        }

        protected static string TopName => Phone.Top.GetType().Name;
    }
}
