/*
 * Holds what the API tests share. The xunit collection api binds every ApiTest subclass to one
 * ServerFixture instance, so they run against the same server and store and not in parallel with
 * one another. ApiTest adds the seeded user ids, a WorkOrderManager, a sign-in helper that stores
 * the token in AppSecurity.Token, and a helper that creates a work order and returns its id.
 */
global using WorkOrderTests;
using System;
using System.Threading.Tasks;
using WorkOrder.Helpers;
using WorkOrder.Managers;
using WorkOrder.Models;
using Xunit;

namespace ApiTests
{
    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ServerFixture> { }

    [Collection("api")]
    public abstract class ApiTest
    {
        /// <summary>
        /// Ids of the seeded users. They are compared with the nameid claim and with the user ids
        /// the API returns.
        /// </summary>
        protected const string Owner = "6f1c2a10-0000-4000-8000-000000000001", Maria = "6f1c2a10-0000-4000-8000-000000000002",
            Tom = "6f1c2a10-0000-4000-8000-000000000003", Nina = "6f1c2a10-0000-4000-8000-000000000004";
        protected readonly ServerFixture Server;
        protected readonly WorkOrderManager WorkOrders = new WorkOrderManager();

        protected ApiTest(ServerFixture server) { Server = server; }

        /// <summary>Signs in through LoginManager and keeps the token where the apps keep it.</summary>
        protected static async Task As(string email, string password)
        {
            // Cleared so the login starts without the previous user's token. It is set again only
            // once the login succeeds.
            AppSecurity.Token = null;
            var r = await new LoginManager().CreateLogin(email, password);
            Assert.True(r.IsSuccess, r.Message);
            AppSecurity.Token = r.Data;
        }

        protected static Task AsMaria() => As("maria@harbor.test", "Maria#2024");
        protected static Task AsTom() => As("tom@harbor.test", "Tomtom#2024");

        protected async Task<int> AddWorkOrder(string title, int facilityId = 1, int? unitId = 1, int priority = 2, string assignee = Tom)
        {
            // Defaults place the order in company 1, facility 1, unit 1, at priority 2, assigned
            // to Tom, with no watchers. The reply's Data holds the new id as text, which is parsed
            // below.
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
