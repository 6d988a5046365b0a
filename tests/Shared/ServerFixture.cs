using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Server = WorkOrderApi;

namespace WorkOrderTests
{
    /// <summary>
    /// Starts the work-order server stand-in on a free port of 127.0.0.1 and points the core's
    /// base URL (WORKORDER_BASE_URL, read once) at it before any manager runs; the server can be
    /// stopped and started again, freshly seeded, on the same port. The API's and the phone apps' tests share it.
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

        public async Task StopAsync() => await App.StopAsync();

        public async Task DisposeAsync() => await App.StopAsync();
    }
}
