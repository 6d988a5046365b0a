using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using WorkOrder.Helpers;
using WorkOrder.Managers;
using WorkOrder.Models;
using Xunit;
using Server = WorkOrderApi;

namespace ApiTests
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
            App = Server.Program.Create(new[] { "--urls", Url.TrimEnd('/'), "--Logging:LogLevel:Default=Warning" });
            await App.StartAsync();
            Store = App.Services.GetRequiredService<Server.Store>();
        }

        public async Task DisposeAsync() => await App.StopAsync();
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ServerFixture> { }

    [Collection("api")]
    public abstract class ApiTest
    {
        protected const string Owner = "6f1c2a10-0000-4000-8000-000000000001", Maria = "6f1c2a10-0000-4000-8000-000000000002",
            Tom = "6f1c2a10-0000-4000-8000-000000000003", Nina = "6f1c2a10-0000-4000-8000-000000000004";
        protected readonly ServerFixture Server;
        protected readonly WorkOrderManager WorkOrders = new WorkOrderManager();

        protected ApiTest(ServerFixture server) { Server = server; }

        /// <summary>Signs in through LoginManager and keeps the token where the apps keep it.</summary>
        protected static async Task As(string email, string password)
        {
            AppSecurity.Token = null;
            var r = await new LoginManager().CreateLogin(email, password);
            Assert.True(r.IsSuccess, r.Message);
            AppSecurity.Token = r.Data;
        }

        protected static Task AsMaria() => As("maria@harbor.test", "Maria#2024");
        protected static Task AsTom() => As("tom@harbor.test", "Tomtom#2024");

        protected async Task<int> AddWorkOrder(string title, int facilityId = 1, int? unitId = 1, int priority = 2, string assignee = Tom)
        {
            var r = await WorkOrders.AddWorkOrder(new WorkOrderAddApiModel
            {
                FacilityId = facilityId, UnitId = unitId, CompanyId = 1, Title = title, Description = "Made by a test",
                WorkOrderPriority = priority, AssignedToId = assignee, WorkOrderCategoryId = "1", WatchersIds = new System.Collections.Generic.List<string>()
            });
            Assert.True(r.IsSuccess, r.Message);
            return int.Parse(r.Data);
        }
    }
}
