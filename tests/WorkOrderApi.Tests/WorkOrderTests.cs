using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using WorkOrder.Constants;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using Xunit;

namespace ApiTests
{
    public class WorkOrderTests : ApiTest
    {
        public WorkOrderTests(ServerFixture server) : base(server) { }

        [Fact]
        public async Task Pickers_list_the_company_facilities_units_people_and_categories()
        {
            await AsMaria();
            Assert.Equal(new[] { "Northgate Storage" }, (await WorkOrders.GetWorkOrderFacilities("1")).Data.Select(f => f.Name));
            Assert.Equal(new int?[] { 3, 4 }, (await WorkOrders.GetWorkOrderUnits("2")).Data.Select(u => u.Id));
            Assert.Equal(new int?[] { 1, 2 }, (await WorkOrders.GetWorkOrderUnitsForFilter(new List<string> { "1" })).Data.Select(u => u.Id));

            var assignees = (await WorkOrders.GetWorkOrderAssignees("1")).Data.Select(a => a.Id).ToList();
            Assert.Contains(Tom, assignees);
            Assert.DoesNotContain("6f1c2a10-0000-4000-8000-000000000005", assignees);
            Assert.Equal(new[] { Owner, Tom, Nina }, (await WorkOrders.GetWorkOrderAssigneesForFilter(new List<string> { "2" })).Data.Select(a => a.Id));
            Assert.Contains((await WorkOrders.GetWorkOrderAssigneesForFilter(new List<string>())).Data, a => a.Id == Maria);
            Assert.Contains((await WorkOrders.GetCompanyAssignees("1")).Data, a => a.Id == Tom && a.Email == "tom@harbor.test");

            var active = (await WorkOrders.GetWorkOrderCategories("1", false, false)).Data;
            Assert.DoesNotContain(active, c => c.Name == "Old Repairs");
            var withClosed = (await WorkOrders.GetWorkOrderCategories("1", true, false)).Data;
            Assert.Contains(withClosed, c => c.Name == "Old Repairs" && c.Type == AppConstants.CategoryType.Other);

            var creators = (await WorkOrders.GetCompanyCreatedByUsersList("1", true)).Data.Select(u => u.Id).ToList();
            Assert.Contains(Owner, creators);
            Assert.Equal("Harbor Self Storage", (await WorkOrders.GetCompanyName("1")).Data);
        }

        [Fact]
        public async Task Add_edit_and_delete_a_work_order_with_an_uploaded_photo()
        {
            await AsMaria();
            Assert.Equal(400, (await WorkOrders.AddWorkOrder(new WorkOrderAddApiModel { FacilityId = 1, Title = "", WorkOrderPriority = 2 })).StatusCode);
            var outside = await WorkOrders.AddWorkOrder(new WorkOrderAddApiModel { FacilityId = 2, Title = "Not mine", WorkOrderPriority = 2 });
            Assert.Equal("[\"Select a facility.\"]", outside.Message);

            var photo = await WorkOrders.UploadImage(new byte[] { 0x89, 0x50, 0x4E, 0x47, 7 });
            var add = await WorkOrders.AddWorkOrder(new WorkOrderAddApiModel
            {
                FacilityId = 1, UnitId = 2, CompanyId = 1, Title = "Door sticks", Description = "Front door", WorkOrderPriority = 3,
                AssignedToId = Tom, WorkOrderCategoryId = "2", DueDate = new DateTime(2030, 1, 2), WatchersIds = new List<string> { Owner },
                Photos = new List<SendAddedPhoto> { new SendAddedPhoto { Id = photo.Data.ID, FileName = photo.Data.FileName } },
                IsRecurring = true,
                WorkOrderRecurrence = new WorkOrderAddRecurrenceModel { Frequency = 2, IsMonday = true, RepeatEveryNWeek = 2, RepeatEveryNMonth = "" }
            });
            Assert.True(add.IsSuccess, add.Message);
            int id = int.Parse(add.Data);

            var d = (await WorkOrders.GetWorkOrderDetail(id)).Data;
            Assert.Equal(("Door sticks", "A-102", "Tom Baker", "Move out Inspection", 1, 3), (d.Title, d.UnitName, d.AssignedToName, d.WorkOrderCategoryName, d.WorkOrderStatus, d.WorkOrderPriority));
            Assert.Equal(new[] { Owner }, d.WatchersIds);
            Assert.Equal(2, d.WorkOrderRecurrence.RepeatEveryNWeek);
            Assert.Equal(photo.Data.FileURL, Assert.Single(d.Photos).FileUrl);
            Assert.Equal("Door sticks", (await WorkOrders.GetWorkOrderDescription(id.ToString())).Data.Title);

            var edit = await WorkOrders.EditWorkOrder(new WorkOrderEditApiModel
            {
                Id = id, Facilityid = 1, UnitId = 1, Companyid = 1, Title = "Door sticks badly", Description = "Front door", WorkOrderPriority = 3,
                WorkOrderStatus = 2, AssignedToId = Maria, WorkOrderCategoryId = 2, WatchersIds = new List<string>()
            });
            Assert.True(edit.IsSuccess, edit.Message);
            d = (await WorkOrders.GetWorkOrderDetail(id)).Data;
            Assert.Equal(("Door sticks badly", "A-101", "Maria Lopez", 2), (d.Title, d.UnitName, d.AssignedToName, d.WorkOrderStatus));
            Assert.Empty(d.WatchersIds);
            Assert.False(d.IsRecurring);

            var log = (await WorkOrders.GetWorkOrderActivityLog(id)).Data;
            var update = log.First();
            Assert.Equal(AppConstants.ActivityLogActionTypeEnum.Update, update.ActivityType);
            Assert.Contains(update.ActivityDetails, x => x.FieldName == "Title" && x.OldValue == "Door sticks" && x.NewValue == "Door sticks badly");
            Assert.Contains(update.ActivityDetails, x => x.FieldName == "AssignedToName" && x.NewValue == "Maria Lopez");
            Assert.Equal(AppConstants.ActivityLogActionTypeEnum.Insert, log.Last().ActivityType);

            Assert.True((await WorkOrders.DeleteWorkOrder(id)).IsSuccess);
            Assert.Equal(404, (await WorkOrders.GetWorkOrderDetail(id)).StatusCode);
            var list = await WorkOrders.GetWorkOrderListAssignedToAll(new WorkOrderFilterModel { CompanyId = 1, FilterKey = "Door sticks" });
            Assert.Empty(list.Data.Data);
        }

        [Fact]
        public async Task Lists_filter_search_and_page_by_the_request()
        {
            await AsTom();
            var a = await AddWorkOrder("Zeta pump low", 1, 1, 1);
            var b = await AddWorkOrder("Zeta pump high", 2, 3, 3);
            var c = await AddWorkOrder("Zeta pump medium", 2, null, 2, Maria);

            async Task<List<int>> Ids(WorkOrderFilterModel f, bool mine = false)
            {
                f.CompanyId = 1;
                f.FilterKey ??= "Zeta pump";
                var r = mine ? await WorkOrders.GetWorkOrderListAssignedToMe(f) : await WorkOrders.GetWorkOrderListAssignedToAll(f);
                Assert.True(r.IsSuccess, r.Message);
                return r.Data.Data.Select(w => w.Id).ToList();
            }
            Assert.Equal(new[] { c, b, a }, await Ids(new WorkOrderFilterModel()));
            Assert.Equal(new[] { b }, await Ids(new WorkOrderFilterModel { FilterKey = "pump high" }));
            Assert.Equal(new[] { b }, await Ids(new WorkOrderFilterModel { PriorityIds = new List<AppConstants.WorkOrderPriority> { AppConstants.WorkOrderPriority.High } }));
            Assert.Equal(new[] { c, b }, await Ids(new WorkOrderFilterModel { FacilityIds = new List<int?> { 2 } }));
            Assert.Equal(new[] { a }, await Ids(new WorkOrderFilterModel { UnitIds = new List<int?> { 1 } }));
            Assert.Equal(new[] { c }, await Ids(new WorkOrderFilterModel { AssigneeIds = new List<string> { Maria } }));
            Assert.Equal(new[] { b, a }, await Ids(new WorkOrderFilterModel(), mine: true));
            Assert.Equal(new[] { b }, await Ids(new WorkOrderFilterModel { Start = 1, Limit = 1 }));

            await WorkOrders.ChangeWorkOrderStatus(a, (int)AppConstants.WorkOrderStatus.Closed);
            var closed = await WorkOrders.GetWorkOrderListAssignedToAll(new WorkOrderFilterModel
            {
                CompanyId = 1, FilterKey = "Zeta", StatusIds = new List<AppConstants.WorkOrderStatus> { AppConstants.WorkOrderStatus.Closed }
            });
            Assert.NotNull(Assert.Single(closed.Data.Data).ClosedOn);
            Assert.Equal(1, closed.Data.recordsFiltered);

            await AsMaria();
            Assert.Equal(new[] { a }, await Ids(new WorkOrderFilterModel()));
        }

        [Fact]
        public async Task Notes_are_added_read_and_edited_by_their_author()
        {
            await AsTom();
            int id = await AddWorkOrder("Noisy fan");
            Assert.Equal(400, (await WorkOrders.AddWorkOrderNote(id, " ")).StatusCode);
            var add = await WorkOrders.AddWorkOrderNote(id, "Fan bearing worn");
            Assert.True(add.IsSuccess, add.Message);
            int noteId = int.Parse(add.Data);

            var notes = (await WorkOrders.GetWorkOrderNotes(id)).Data;
            Assert.Equal(("Fan bearing worn", "Tom Baker"), (notes[0].Note, notes[0].CreatedByName));
            Assert.Equal("Fan bearing worn", (await WorkOrders.GetWorkOrderDetail(id)).Data.Note.Note);

            Assert.True((await WorkOrders.EditNote(id, noteId, "Fan bearing replaced")).IsSuccess);
            var forEdit = (await WorkOrders.GetWorkOrderNotesToEdit(noteId)).Data;
            Assert.Equal("Fan bearing replaced", forEdit.Note);
            Assert.NotNull(forEdit.UpdatedOn);
            Assert.Contains((await WorkOrders.GetWorkOrderActivityLog(id)).Data[0].ActivityDetails, x => x.FieldName == "WorkOrderNote" && x.NewValue == "Fan bearing replaced");

            await AsMaria();
            Assert.Equal(403, (await WorkOrders.EditNote(id, noteId, "Not my note")).StatusCode);
        }

        [Fact]
        public async Task Sub_tasks_are_added_edited_closed_and_deleted()
        {
            await AsTom();
            int id = await AddWorkOrder("Repaint hallway");
            Assert.Equal(400, (await WorkOrders.AddWorkOrderSubTask(id, 3, "Unit of another facility")).StatusCode);
            var t = (await WorkOrders.AddWorkOrderSubTask(id, 1, "Buy paint")).Data;
            Assert.Equal((SubTaskState.Open, "A-101", id), (t.State, t.UnitName, t.WorkOrderId));

            Assert.True((await WorkOrders.EditWorkOrderSubTask(t.Id, 2, "Buy white paint")).IsSuccess);
            Assert.True((await WorkOrders.ChangeWorkOrderSubTaskState(t.Id, SubTaskState.Closed)).IsSuccess);
            var got = Assert.Single((await WorkOrders.GetWorkOrderSubTasks(id)).Data);
            Assert.Equal(("Buy white paint", 2, SubTaskState.Closed), (got.Task, got.UnitId, got.State));
            Assert.Equal(t.Id, (await WorkOrders.GetWorkOrderActivityLog(id)).Data[0].SubTaskId);

            Assert.True((await WorkOrders.DeleteWorkOrderSubTask(t.Id)).IsSuccess);
            Assert.Empty((await WorkOrders.GetWorkOrderSubTasks(id)).Data);
            Assert.Equal(404, (await WorkOrders.DeleteWorkOrderSubTask(t.Id)).StatusCode);
        }

        [Fact]
        public async Task Status_priority_and_notification_preferences_change_the_work_order()
        {
            await AsTom();
            int id = await AddWorkOrder("Clogged drain", priority: 1);
            Assert.True((await WorkOrders.ChangeWorkOrderStatus(id, (int)AppConstants.WorkOrderStatus.OnHold)).IsSuccess);
            Assert.Equal(400, (await WorkOrders.ChangeWorkOrderStatus(id, 9)).StatusCode);
            Assert.True((await WorkOrders.ChangeWorkOrderPriority(id, (int)AppConstants.WorkOrderPriority.High)).IsSuccess);
            var pref = await WorkOrders.ChangeNotificationPrefrences(new SetNotificationPrefrences
            {
                WorkOrderId = id, SendReadReceiptEmailNotifications = true, SendInAppNotificationsToWatchers = true
            });
            Assert.True(pref.IsSuccess, pref.Message);

            var d = (await WorkOrders.GetWorkOrderDetail(id)).Data;
            Assert.Equal((3, 3, true, true, false), (d.WorkOrderStatus, d.WorkOrderPriority, d.SendReadReceiptEmailNotifications, d.SendInAppNotificationsToWatchers, d.SendEmailNotificationsToWatchers));
            var log = (await WorkOrders.GetWorkOrderActivityLog(id)).Data;
            Assert.Equal(("WorkOrderPriority", "Low", "High"), (log[0].ActivityDetails[0].FieldName, log[0].ActivityDetails[0].OldValue, log[0].ActivityDetails[0].NewValue));
            Assert.Equal(AppConstants.ActivityLogActionTypeEnum.StatusUpdated, log[1].ActivityType);
            Assert.Equal("On Hold", log[1].ActivityDetails[0].NewValue);
        }

        [Fact]
        public async Task Photos_uploaded_to_a_work_order_are_served_until_deleted()
        {
            await AsTom();
            int id = await AddWorkOrder("Cracked window");
            var image = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2 };
            var up = await WorkOrders.UploadImageWithWorkOrderID(id, image);
            Assert.True(up.IsSuccess, up.Message);
            Assert.Equal(up.Data.ID, Assert.Single((await WorkOrders.GetWorkOrderDetail(id)).Data.Photos).Id);
            using var http = new HttpClient();
            Assert.Equal(image, await http.GetByteArrayAsync(up.Data.FileURL));

            Assert.True((await WorkOrders.DeleteImage(up.Data.FileName)).IsSuccess);
            Assert.Empty((await WorkOrders.GetWorkOrderDetail(id)).Data.Photos);
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(up.Data.FileURL)).StatusCode);
        }
    }
}
