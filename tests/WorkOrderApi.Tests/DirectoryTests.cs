/*
 * Checks the vendor directory, vendor notes, issue mails, notifications and the activity log
 * through the client managers, against the shared server and its seeded company 1. Each test signs
 * in first. Several create work orders with AddWorkOrder and then read the notifications or log
 * entries that creation leaves. Sent mails are read back from Server.Store.Outbox.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WorkOrder.Managers;
using WorkOrder.Models;
using Xunit;

namespace ApiTests
{
    public class DirectoryTests : ApiTest
    {
        readonly DirectoryManager directory = new DirectoryManager();
        readonly NotificationManager notifications = new NotificationManager();

        public DirectoryTests(ServerFixture server) : base(server) { }

        [Fact]
        public async Task Vendor_list_searches_filters_by_type_and_pages()
        {
            await AsTom();
            // Fixes CompanyId to 1, asserts success and returns the vendor ids of the page in
            // order.
            async Task<List<int>> Ids(DirectoryFilterModel f)
            {
                f.CompanyId = 1;
                var r = await directory.GetDirectoryList(f);
                Assert.True(r.IsSuccess, r.Message);
                return r.Data.Data.Select(v => v.VendorId).ToList();
            }
            Assert.Equal(new[] { 1, 2, 3 }, await Ids(new DirectoryFilterModel()));
            Assert.Equal(new[] { 2 }, await Ids(new DirectoryFilterModel { FilterKey = "bright" }));
            Assert.Equal(new[] { 3 }, await Ids(new DirectoryFilterModel { VendorTypeId = 3 }));
            // Start 1 with Limit 1 skips the first of vendors 1, 2, 3 and returns only 2.
            // recordsFiltered below still counts all 3 matches, not the page size.
            Assert.Equal(new[] { 2 }, await Ids(new DirectoryFilterModel { Start = 1, Limit = 1 }));
            Assert.Equal(3, (await directory.GetDirectoryList(new DirectoryFilterModel { CompanyId = 1, Limit = 1 })).Data.recordsFiltered);

            var types = (await directory.GetVendorTypesList()).Data;
            Assert.Equal("Cleaning", types.Single(t => t.Key == 3).Value);
            var d = (await directory.GetDirectoryDetail(1)).Data;
            // FacilityName joins the names of both assigned facilities with a comma and a space,
            // matching AssignedFacilityIds 1 and 2.
            Assert.Equal(("Acme Plumbing", "Plumbing", "LP-1001", "Northgate Storage, Riverside Storage"), (d.Name, d.Type, d.InsurancePolicyNumber, d.FacilityName));
            Assert.Equal(new[] { 1, 2 }, d.AssignedFacilityIds);
        }

        [Fact]
        public async Task Vendor_notes_are_added_read_and_edited()
        {
            await AsMaria();
            var add = await directory.AddVendorNote(2, "Invoice sent");
            Assert.True(add.IsSuccess, add.Message);
            // The new note's id comes back as text.
            int noteId = int.Parse(add.Data);
            Assert.Equal(("Invoice sent", "Maria Lopez"), ((await directory.GetVendorNotesList(2)).Data[0].Note, (await directory.GetVendorNotesList(2)).Data[0].CreatedByName));

            Assert.True((await directory.EditVendorNote(noteId, "Invoice paid")).IsSuccess);
            var note = (await directory.GetVendorNotesToEdit(noteId)).Data;
            Assert.Equal("Invoice paid", note.Note);
            // UpdatedOn is set once the note has been edited.
            Assert.NotNull(note.UpdatedOn);
            // Vendor 99 does not exist, so adding a note to it gives 404.
            Assert.Equal(404, (await directory.AddVendorNote(99, "No such vendor")).StatusCode);

            // A vendor's notes stay out of the company log, whose fields the mobile apps word.
            Assert.DoesNotContain((await new ActivityLogManager().GetActivityLog(0, 50)).Data, log => log.EntityTypeName == "Vendor" && log.NewValue == "Invoice paid");
        }

        [Fact]
        public async Task Report_issue_and_single_mails_go_out_and_notify_the_receivers()
        {
            await AsTom();
            // The work order's summary supplies the facility used for the user lookups below.
            int id = await AddWorkOrder("Flooded unit", assignee: Tom);
            var summary = (await directory.GetWorkOrderSummary(id)).Data;
            Assert.Equal((1, "Flooded unit"), (summary.FacilityId, summary.Title));

            var users = (await directory.GetAssignedUsersList(summary.FacilityId)).Data;
            Assert.Contains(users, u => u.Id == Maria && u.Email == "maria@harbor.test");
            var manager = (await directory.GetFacilityUser(summary.FacilityId)).Data;
            Assert.Equal((Maria, "Maria Lopez"), (manager.Id, manager.Name));
            Assert.Equal(Owner, (await directory.GetComapnyUser("1")).Data.UserId);

            // One receiver has an empty Id and an outside address. The outbox check shows the mail
            // still goes to that address.
            var sent = await directory.SendEmail(new
            {
                WorkOrderId = id.ToString(), Subject = "Water everywhere", Body = "Please come",
                Receivers = new[] { new { Id = Maria, Email = "maria@harbor.test" }, new { Id = "", Email = "plumber@outside.test" } }
            });
            Assert.True(sent.IsSuccess, sent.Message);
            // An empty receiver list gives 400.
            Assert.Equal(400, (await directory.SendEmail(new { WorkOrderId = id.ToString(), Subject = "x", Receivers = new object[0] })).StatusCode);
            Assert.True((await directory.SendSingleEmail(new { SenderName = "Tom", SenderEmail = "tom@harbor.test", Receiver = "info@acme-plumbing.test", Subject = "Quote", Body = "?" })).IsSuccess);
            var outbox = Server.Store.Outbox.Select(m => (m.To, m.Subject)).ToList();
            Assert.Contains(("plumber@outside.test", "Water everywhere"), outbox);
            Assert.Contains(("info@acme-plumbing.test", "Quote"), outbox);

            // Maria, a facility user and a receiver, must find a WoIssueReported notification
            // whose EntityId is this work order.
            await AsMaria();
            var mine = (await notifications.GetActiveNotificationList(50, 0)).Data;
            Assert.Contains(mine, n => n.NotificationType == "WoIssueReported" && n.EntityId == id.ToString());
        }

        [Fact]
        public async Task Notifications_are_read_all_read_and_removed()
        {
            await AsMaria();
            // Maria creates a work order for Tom and adds a note, so Tom's newest notification,
            // first in the page of 2, is the note.
            int id = await AddWorkOrder("Broken lock", assignee: Tom);
            await WorkOrders.AddWorkOrderNote(id, "Key is stuck");

            await AsTom();
            var list = (await notifications.GetActiveNotificationList(2, 0)).Data;
            Assert.Equal(2, list.Count);
            Assert.Equal(("WoNotesAdded", id.ToString(), false), (list[0].NotificationType, list[0].EntityId, list[0].IsRead));
            int unread = int.Parse((await notifications.GetActiveNotificationCount()).Data);
            int total = int.Parse((await notifications.GetTotalNotificationCount()).Data);
            // Page size 1 at offset 1 returns the second item of the earlier page, so the
            // arguments are page size and then offset.
            Assert.Equal(list[1].Id, (await notifications.GetActiveNotificationList(1, 1)).Data.Single().Id);

            // Reading one notification lowers the unread count by one. Removing it lowers the
            // total by one and drops it from the list.
            Assert.True((await notifications.MarkNotificationAsReaded(list[0].Id)).IsSuccess);
            Assert.Equal(unread - 1, int.Parse((await notifications.GetActiveNotificationCount()).Data));
            Assert.True((await notifications.NotificationRemoveAssignee(list[0].Id)).IsSuccess);
            Assert.Equal(total - 1, int.Parse((await notifications.GetTotalNotificationCount()).Data));
            Assert.DoesNotContain((await notifications.GetActiveNotificationList(100, 0)).Data, n => n.Id == list[0].Id);

            Assert.True((await notifications.MarkAllNotificationsAsReaded()).IsSuccess);
            Assert.Equal("0", (await notifications.GetActiveNotificationCount()).Data);
            Assert.Equal(404, (await notifications.MarkNotificationAsReaded("999999")).StatusCode);
        }

        [Fact]
        public async Task Activity_log_pages_the_company_changes_newest_first()
        {
            await AsTom();
            var logs = new ActivityLogManager();
            // Adding a work order and then changing its priority must add exactly two log entries.
            int before = (await logs.GetTotalActivityLogCount()).Data;
            int id = await AddWorkOrder("Gate sensor");
            await WorkOrders.ChangeWorkOrderPriority(id, 3);
            Assert.Equal(before + 2, (await logs.GetTotalActivityLogCount()).Data);

            var page = (await logs.GetActivityLog(0, 2)).Data;
            // Newest first: the priority change, logged as High for 3, is at index 0. The insert,
            // with no field name and the title as its new value, is at index 1.
            Assert.Equal(("WorkOrderPriority", "High", "Update", "Tom Baker"), (page[0].FieldName, page[0].NewValue, page[0].ActionTypeName, page[0].CreatedByName));
            Assert.Equal(((string)null, "Gate sensor", "Insert", id.ToString()), (page[1].FieldName, page[1].NewValue, page[1].ActionTypeName, page[1].EntityId));
            // Offset 1 with count 1 returns the insert alone, so the arguments are offset and then
            // count.
            Assert.Equal(page[1].Id, (await logs.GetActivityLog(1, 1)).Data.Single().Id);
        }
    }
}
