// Stand-in for the work-order REST server that the mobile apps call (the real one can't be had here):
// the work-order routes: lists, details, add/edit/delete, notes, sub-tasks, photos, status, priority and activity logs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace WorkOrderApi
{
    public class PhotoRef { public int Id; public string FileName, OriginalFileName; }

    /// <summary>The body of WorkOrder/add and WorkOrder/edit (the edit form spells Facilityid, which matches FacilityId).</summary>
    public class WorkOrderReq
    {
        public int Id, FacilityId, CompanyId, WorkOrderPriority, WorkOrderStatus;
        public int? UnitId;
        [JsonConverter(typeof(LooseIntConverter))] public int? WorkOrderCategoryId;
        public string Title, Description, AssignedToId, FollowUpAssigneeId, FollowUpInstruction;
        public bool CreatedAutomatically, IsRecurring;
        public bool SendReadReceiptEmailNotifications, SendReadReceiptInAppNotifications, SendEmailNotificationsToWatchers, SendInAppNotificationsToWatchers;
        public DateTime? DueDate;
        public List<string> WatchersIds;
        public List<PhotoRef> Photos;
        public Recurrence WorkOrderRecurrence;
    }

    public class FilterReq
    {
        public int Start, Limit, CompanyId;
        public string AssigneeId, CreatorId, FilterKey;
        public List<int?> FacilityIds, UnitIds, WorkOrderCategoryIds;
        public List<string> AssigneeIds, CreatorIds;
        public List<int> StatusIds, PriorityIds;
    }

    public class NoteReq { public int Id, WorkOrderId, VendorId; public string Note; }
    public class ChangeReq { public int WorkOrderId, StatusId, WorkOrderPriority; }
    public class PrefsReq { public int WorkOrderId; public bool? SendReadReceiptEmailNotifications, SendReadReceiptInAppNotifications, SendEmailNotificationsToWatchers, SendInAppNotificationsToWatchers; }
    public class SubTaskReq { public int WorkOrderId, UnitId; public string Task; }

    public static partial class Program
    {
        static readonly string[] Statuses = { "", "Not Started", "In Progress", "On Hold", "Closed" };
        static readonly string[] Priorities = { "", "Low", "Medium", "High" };

        static string Name(string[] names, int i) => i > 0 && i < names.Length ? names[i] : i.ToString();
        static LogDetail D(string field, object oldValue, object newValue) => new LogDetail { FieldName = field, OldValue = oldValue?.ToString(), NewValue = newValue?.ToString() };

        /// <summary>A work order the signed-in user may see: one in a facility they work in.</summary>
        static WorkOrder Visible(Store s, HttpContext c, int id) =>
            s.WorkOrderById(id) is WorkOrder w && s.FacilitiesOf(Me(c)).Any(f => f.Id == w.FacilityId) ? w : null;

        static object Row(Store s, WorkOrder w) => new
        {
            id = w.Id, title = w.Title, description = w.Description, facilityId = w.FacilityId, facilityName = s.FacilityById(w.FacilityId)?.Name,
            unitId = w.UnitId, unitName = s.UnitById(w.UnitId)?.Name, assignedToId = w.AssignedToId, assignedToName = s.UserName(w.AssignedToId),
            createdById = w.CreatedById, createdBy = s.UserName(w.CreatedById), createdOn = w.CreatedOn, dueDate = w.DueDate, closedOn = w.ClosedOn,
            workOrderStatus = w.WorkOrderStatus, workOrderPriority = w.WorkOrderPriority, workOrderCategoryId = w.CategoryId,
            workOrderCategoryName = s.CategoryById(w.CategoryId)?.Name
        };

        static object NoteOut(Store s, NoteItem n) => new
        {
            id = n.Id, note = n.Text, createdById = n.CreatedById, createdByName = s.UserName(n.CreatedById), createdOn = n.CreatedOn, updatedOn = n.UpdatedOn
        };

        /// <summary>Adds the signed-in user's note to notes and hands its log line to log; answers the note's id.</summary>
        static IResult AddNote(Store s, HttpContext c, NoteReq r, List<NoteItem> notes, string field, Action<LogDetail> log)
        {
            if (string.IsNullOrWhiteSpace(r.Note)) return Bad("The note is required.");
            var n = new NoteItem { Id = s.NextId(), Text = r.Note, CreatedById = Me(c).Id, CreatedOn = DateTime.UtcNow };
            notes.Add(n);
            log(D(field, null, n.Text));
            return Str(n.Id.ToString());
        }

        /// <summary>Changes a note's text, which only its author may do, and hands the change's log line to log.</summary>
        static IResult EditNote(HttpContext c, NoteReq r, NoteItem n, string field, Action<LogDetail> log)
        {
            if (n == null) return Missing("Note");
            if (n.CreatedById != Me(c).Id) return Results.Json("Only the author may edit a note.", statusCode: 403);
            if (string.IsNullOrWhiteSpace(r.Note)) return Bad("The note is required.");
            log(D(field, n.Text, r.Note));
            n.Text = r.Note;
            n.UpdatedOn = DateTime.UtcNow;
            return Str("Note updated.");
        }

        static string Html(Store s, LogEntry e, LogDetail d) =>
            d.OldValue == null ? $"<b>{s.UserName(e.CreatedById)}</b> set <b>{d.FieldName}</b> to <i>{d.NewValue}</i>"
            : d.NewValue == null ? $"<b>{s.UserName(e.CreatedById)}</b> removed <b>{d.FieldName}</b> <i>{d.OldValue}</i>"
            : $"<b>{s.UserName(e.CreatedById)}</b> changed <b>{d.FieldName}</b> from <i>{d.OldValue}</i> to <i>{d.NewValue}</i>";

        static object LogOut(Store s, LogEntry e) => new
        {
            id = e.Id, createdByName = s.UserName(e.CreatedById), createdOn = e.CreatedOn, currentDateTime = DateTime.UtcNow, activityType = e.ActionType,
            subTaskId = e.SubTaskId, htmlText = string.Join("<br/>", e.Details.Select(d => Html(s, e, d))),
            activityDetails = e.Details.Select(d => new { fieldName = d.FieldName, oldValue = d.OldValue, newValue = d.NewValue, htmlText = Html(s, e, d) })
        };

        static object SubTaskOut(Store s, WorkOrder w, SubTask t) => new
        {
            id = t.Id, state = t.State, status = t.State, task = t.Task, unitId = t.UnitId, unitName = s.UnitById(t.UnitId)?.Name, workOrderId = w.Id
        };

        static object Detail(Store s, HttpRequest req, WorkOrder w) => new
        {
            id = w.Id, unitId = w.UnitId, unitName = s.UnitById(w.UnitId)?.Name, facilityId = w.FacilityId, facilityName = s.FacilityById(w.FacilityId)?.Name,
            companyId = s.Company.Id, companyName = s.Company.Name, title = w.Title, description = w.Description, createdBy = s.UserName(w.CreatedById),
            createdById = w.CreatedById, createdOn = w.CreatedOn, followUpAssigneeId = w.FollowUpAssigneeId, followUpAssigneeName = s.UserName(w.FollowUpAssigneeId),
            followUpInstruction = w.FollowUpInstruction, sendReadReceiptEmailNotifications = w.SendReadReceiptEmailNotifications,
            sendReadReceiptInAppNotifications = w.SendReadReceiptInAppNotifications, sendEmailNotificationsToWatchers = w.SendEmailNotificationsToWatchers,
            sendInAppNotificationsToWatchers = w.SendInAppNotificationsToWatchers, workOrderStatus = w.WorkOrderStatus, workOrderPriority = w.WorkOrderPriority,
            workOrderCategoryId = w.CategoryId, workOrderCategoryName = s.CategoryById(w.CategoryId)?.Name, assignedToId = w.AssignedToId,
            assignedToName = s.UserName(w.AssignedToId), createdAutomatically = w.CreatedAutomatically, dueDate = w.DueDate, closedOn = w.ClosedOn, status = 1,
            watchersIds = w.WatchersIds,
            photos = s.Photos.Where(p => w.PhotoIds.Contains(p.Id)).Select(p => new { id = p.Id, fileName = p.FileName, originalFileName = p.OriginalFileName, fileUrl = PhotoUrl(req, p) }),
            note = w.Notes.LastOrDefault() is NoteItem n ? NoteOut(s, n) : null,
            activityLog = s.Logs.LastOrDefault(e => e.EntityType == 0 && e.EntityId == w.Id) is LogEntry e ? LogOut(s, e) : null,
            isRecurring = w.IsRecurring, workOrderRecurrence = w.WorkOrderRecurrence, isUnitImported = false
        };

        /// <summary>Checks the fields a work order must hold; null when they are fine.</summary>
        static string Invalid(Store s, User me, WorkOrderReq r)
        {
            if (string.IsNullOrWhiteSpace(r.Title)) return "The title is required.";
            if (r.Title.Length > 100) return "The title must be at most 100 characters.";
            if (!s.FacilitiesOf(me).Any(f => f.Id == r.FacilityId)) return "Select a facility.";
            if (r.UnitId.HasValue && s.UnitById(r.UnitId)?.FacilityId != r.FacilityId) return "The unit is not in this facility.";
            if (r.WorkOrderCategoryId.HasValue && s.CategoryById(r.WorkOrderCategoryId) == null) return "Unknown category.";
            if (!string.IsNullOrEmpty(r.AssignedToId) && s.UserById(r.AssignedToId) == null) return "Unknown assignee.";
            if (r.WorkOrderPriority is < 1 or > 3) return "Select a priority.";
            if (r.WorkOrderStatus is < 0 or > 4) return "Unknown status.";
            return null;
        }

        /// <summary>Copies the form onto the work order and answers the changes worth a log line.</summary>
        static List<LogDetail> Apply(Store s, WorkOrder w, WorkOrderReq r)
        {
            var changes = new List<LogDetail>();
            void Change(string field, object oldValue, object newValue) { if (!Equals(oldValue, newValue)) changes.Add(D(field, oldValue, newValue)); }
            var assignee = string.IsNullOrEmpty(r.AssignedToId) ? null : s.UserById(r.AssignedToId).Id;
            Change("Title", w.Title, r.Title.Trim());
            Change("Description", w.Description, r.Description);
            Change("FacilityId", s.FacilityById(w.FacilityId)?.Name, s.FacilityById(r.FacilityId).Name);
            Change("UnitId", s.UnitById(w.UnitId)?.Name, s.UnitById(r.UnitId)?.Name);
            Change("WorkOrderCategory", s.CategoryById(w.CategoryId)?.Name, s.CategoryById(r.WorkOrderCategoryId)?.Name);
            Change("AssignedToName", s.UserName(w.AssignedToId), s.UserName(assignee));
            Change("WorkOrderPriority", Name(Priorities, w.WorkOrderPriority), Name(Priorities, r.WorkOrderPriority));
            Change("DueDate", w.DueDate?.ToString("yyyy-MM-dd"), r.DueDate?.ToString("yyyy-MM-dd"));
            w.Title = r.Title.Trim(); w.Description = r.Description; w.FacilityId = r.FacilityId; w.UnitId = r.UnitId; w.CategoryId = r.WorkOrderCategoryId;
            w.AssignedToId = assignee; w.WorkOrderPriority = r.WorkOrderPriority; w.DueDate = r.DueDate;
            if (r.WorkOrderStatus > 0) SetStatus(w, r.WorkOrderStatus, changes);
            w.CreatedAutomatically = r.CreatedAutomatically; w.FollowUpAssigneeId = string.IsNullOrEmpty(r.FollowUpAssigneeId) ? null : r.FollowUpAssigneeId;
            w.FollowUpInstruction = r.FollowUpInstruction; w.WatchersIds = (r.WatchersIds ?? new List<string>()).Where(id => s.UserById(id) != null).Distinct().ToList();
            w.SendReadReceiptEmailNotifications = r.SendReadReceiptEmailNotifications; w.SendReadReceiptInAppNotifications = r.SendReadReceiptInAppNotifications;
            w.SendEmailNotificationsToWatchers = r.SendEmailNotificationsToWatchers; w.SendInAppNotificationsToWatchers = r.SendInAppNotificationsToWatchers;
            w.IsRecurring = r.IsRecurring && r.WorkOrderRecurrence != null;
            w.WorkOrderRecurrence = w.IsRecurring ? r.WorkOrderRecurrence : null;
            if (w.WorkOrderRecurrence != null) { w.WorkOrderRecurrence.WorkOrderId = w.Id; w.WorkOrderRecurrence.StartOn ??= DateTime.UtcNow; }
            if (r.Photos != null) w.PhotoIds = r.Photos.Select(p => p.Id).Where(id => s.Photos.Any(p => p.Id == id)).Distinct().ToList();
            return changes;
        }

        static void SetStatus(WorkOrder w, int status, List<LogDetail> changes)
        {
            if (w.WorkOrderStatus == status) return;
            changes.Add(D("WorkOrderStatus", Name(Statuses, w.WorkOrderStatus), Name(Statuses, status)));
            w.WorkOrderStatus = status;
            w.ClosedOn = status == 4 ? DateTime.UtcNow : null;
        }

        static IResult List(Store s, HttpContext c, FilterReq f, bool onlyMine)
        {
            if (f.CompanyId != 0 && OtherCompany(s, f.CompanyId.ToString())) return Results.Json("Not your company.", statusCode: 403);
            var facilities = s.FacilitiesOf(Me(c)).Select(x => x.Id).ToList();
            var all = s.WorkOrders.Where(w => !w.Deleted && facilities.Contains(w.FacilityId) && (!onlyMine || w.AssignedToId == Me(c).Id)).ToList();
            bool Any<T>(List<T> l) => l != null && l.Count > 0;
            IEnumerable<WorkOrder> q = all;
            if (Any(f.FacilityIds)) q = q.Where(w => f.FacilityIds.Contains(w.FacilityId));
            if (Any(f.UnitIds)) q = q.Where(w => f.UnitIds.Contains(w.UnitId));
            if (Any(f.WorkOrderCategoryIds)) q = q.Where(w => f.WorkOrderCategoryIds.Contains(w.CategoryId));
            if (Any(f.StatusIds)) q = q.Where(w => f.StatusIds.Contains(w.WorkOrderStatus));
            if (Any(f.PriorityIds)) q = q.Where(w => f.PriorityIds.Contains(w.WorkOrderPriority));
            if (Any(f.AssigneeIds)) q = q.Where(w => f.AssigneeIds.Contains(w.AssignedToId, StringComparer.OrdinalIgnoreCase));
            if (Any(f.CreatorIds)) q = q.Where(w => f.CreatorIds.Contains(w.CreatedById, StringComparer.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(f.AssigneeId)) q = q.Where(w => string.Equals(w.AssignedToId, f.AssigneeId, StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(f.CreatorId)) q = q.Where(w => string.Equals(w.CreatedById, f.CreatorId, StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrWhiteSpace(f.FilterKey))
            {
                var k = f.FilterKey.Trim();
                q = q.Where(w => new[] { w.Id.ToString(), w.Title, w.Description, s.FacilityById(w.FacilityId)?.Name, s.UnitById(w.UnitId)?.Name, s.UserName(w.AssignedToId) }
                    .Any(t => t != null && t.Contains(k, StringComparison.OrdinalIgnoreCase)));
            }
            var found = q.OrderByDescending(w => w.CreatedOn).ThenByDescending(w => w.Id).ToList();
            var page = found.Skip(Math.Max(f.Start, 0)).Take(f.Limit > 0 ? f.Limit : int.MaxValue).Select(w => Row(s, w));
            return Results.Json(new { draw = "1", recordsTotal = all.Count, recordsFiltered = found.Count, data = page, error = (string)null });
        }

        static void MapWorkOrders(RouteGroupBuilder api, Store s)
        {
            api.MapPost("/workOrder/list", (HttpContext c, FilterReq f) => List(s, c, f, false));
            api.MapPost("/workOrder/list-assigned-to-me", (HttpContext c, FilterReq f) => List(s, c, f, true));
            api.MapGet("/workOrder/get-detail/{id:int}", (HttpContext c, int id) =>
                Visible(s, c, id) is WorkOrder w ? Results.Json(Detail(s, c.Request, w)) : Missing("Work order"));
            api.MapGet("/WorkOrder/get-summary/{id:int}", (HttpContext c, int id) =>
                Visible(s, c, id) is WorkOrder w ? Results.Json(new
                {
                    id = w.Id, unitId = w.UnitId, unitName = s.UnitById(w.UnitId)?.Name, facilityId = w.FacilityId, facilityName = s.FacilityById(w.FacilityId)?.Name,
                    companyId = s.Company.Id, companyName = s.Company.Name, title = w.Title, workOrderStatus = w.WorkOrderStatus,
                    workOrderPriority = w.WorkOrderPriority, assignedToId = w.AssignedToId
                }) : Missing("Work order"));
            api.MapGet("/WorkOrder/get-category-select-list-items/{companyId}/{includeInactive}/{onlyOpen}", (string companyId, bool includeInactive, bool onlyOpen) =>
                Results.Json(OtherCompany(s, companyId) ? new object[0] : s.Categories
                    .Where(k => !k.IsInactive || includeInactive && s.WorkOrders.Any(w => !w.Deleted && w.CategoryId == k.Id && (onlyOpen ? w.WorkOrderStatus != 4 : w.WorkOrderStatus == 4)))
                    .Select(k => (object)new
                    {
                        id = k.Id, name = k.Name, isChecked = false, type = k.Type, dueDateDuration = k.DueDateDuration,
                        workOrderPriority = k.WorkOrderPriority, isUnrentable = k.IsUnrentable
                    }).ToArray()));

            api.MapPost("/WorkOrder/add", (HttpContext c, WorkOrderReq r) =>
            {
                if (Invalid(s, Me(c), r) is string error) return Bad(error);
                var w = new WorkOrder { Id = s.NextId(), CreatedById = Me(c).Id, CreatedOn = DateTime.UtcNow };
                Apply(s, w, r);
                if (r.WorkOrderStatus == 0) w.WorkOrderStatus = 1;
                s.WorkOrders.Add(w);
                s.Log(0, w.Id, w.Title, Me(c), 1, null, D("Title", null, w.Title));
                s.Notify(w, Me(c), "WoAdded", $"{Me(c).Name} added work order {w.Title}.");
                return Str(w.Id.ToString());
            });
            api.MapPost("/WorkOrder/edit", (HttpContext c, WorkOrderReq r) =>
            {
                var w = Visible(s, c, r.Id);
                if (w == null) return Missing("Work order");
                if (Invalid(s, Me(c), r) is string error) return Bad(error);
                var oldAssignee = w.AssignedToId;
                var changes = Apply(s, w, r);
                if (changes.Count > 0)
                {
                    s.Log(0, w.Id, w.Title, Me(c), 2, null, changes.ToArray());
                    s.Notify(w, Me(c), w.AssignedToId != oldAssignee ? "WoAssigneeUpdated" : "WoTitleUpdated", $"{Me(c).Name} updated work order {w.Title}.");
                }
                return Str("Work order updated.");
            });
            api.MapPost("/WorkOrder/delete/{id:int}", (HttpContext c, int id) =>
            {
                var w = Visible(s, c, id);
                if (w == null) return Missing("Work order");
                w.Deleted = true;
                s.Log(0, w.Id, w.Title, Me(c), 3, null, D("Title", w.Title, null));
                s.Notify(w, Me(c), "WoDeleted", $"{Me(c).Name} deleted work order {w.Title}.");
                return Str("Work order deleted.");
            });
            api.MapPost("/workOrder/update-workorder-status", (HttpContext c, ChangeReq r) =>
            {
                var w = Visible(s, c, r.WorkOrderId);
                if (w == null) return Missing("Work order");
                if (r.StatusId is < 1 or > 4) return Bad("Unknown status.");
                var changes = new List<LogDetail>();
                SetStatus(w, r.StatusId, changes);
                if (changes.Count > 0)
                {
                    s.Log(0, w.Id, w.Title, Me(c), 7, null, changes.ToArray());
                    s.Notify(w, Me(c), "WoStatusUpdated", $"{Me(c).Name} set {w.Title} to {Name(Statuses, w.WorkOrderStatus)}.");
                }
                return Str("Status updated.");
            });
            api.MapPost("/workOrder/update-priority", (HttpContext c, ChangeReq r) =>
            {
                var w = Visible(s, c, r.WorkOrderId);
                if (w == null) return Missing("Work order");
                if (r.WorkOrderPriority is < 1 or > 3) return Bad("Unknown priority.");
                if (w.WorkOrderPriority != r.WorkOrderPriority)
                {
                    s.Log(0, w.Id, w.Title, Me(c), 2, null, D("WorkOrderPriority", Name(Priorities, w.WorkOrderPriority), Name(Priorities, r.WorkOrderPriority)));
                    w.WorkOrderPriority = r.WorkOrderPriority;
                    s.Notify(w, Me(c), "WoPriorityUpdated", $"{Me(c).Name} set the priority of {w.Title} to {Name(Priorities, w.WorkOrderPriority)}.");
                }
                return Str("Priority updated.");
            });
            api.MapPost("/workOrder/set-notifications-preferences", (HttpContext c, PrefsReq r) =>
            {
                var w = Visible(s, c, r.WorkOrderId);
                if (w == null) return Missing("Work order");
                w.SendReadReceiptEmailNotifications = r.SendReadReceiptEmailNotifications ?? w.SendReadReceiptEmailNotifications;
                w.SendReadReceiptInAppNotifications = r.SendReadReceiptInAppNotifications ?? w.SendReadReceiptInAppNotifications;
                w.SendEmailNotificationsToWatchers = r.SendEmailNotificationsToWatchers ?? w.SendEmailNotificationsToWatchers;
                w.SendInAppNotificationsToWatchers = r.SendInAppNotificationsToWatchers ?? w.SendInAppNotificationsToWatchers;
                return Str("Notification preferences saved.");
            });
            api.MapGet("/workOrder/get-activity-logs/{id:int}", (HttpContext c, int id) =>
                Visible(s, c, id) is WorkOrder w
                    ? Results.Json(s.Logs.Where(e => e.EntityType == 0 && e.EntityId == w.Id).OrderByDescending(e => e.CreatedOn).Select(e => LogOut(s, e)))
                    : Missing("Work order"));

            api.MapGet("/workOrder/get-notes/{id:int}", (HttpContext c, int id) =>
                Visible(s, c, id) is WorkOrder w ? Results.Json(w.Notes.OrderByDescending(n => n.CreatedOn).Select(n => NoteOut(s, n))) : Missing("Work order"));
            api.MapGet("/WorkOrder/get-note-for-edit/{noteId:int}", (HttpContext c, int noteId) =>
                s.WorkOrders.Where(w => Visible(s, c, w.Id) != null).SelectMany(w => w.Notes).FirstOrDefault(n => n.Id == noteId) is NoteItem n
                    ? Results.Json(new { id = n.Id, note = n.Text, createdOn = n.CreatedOn, updatedOn = n.UpdatedOn }) : Missing("Note"));
            api.MapPost("/WorkOrder/add-note", (HttpContext c, NoteReq r) =>
            {
                var w = Visible(s, c, r.WorkOrderId);
                if (w == null) return Missing("Work order");
                return AddNote(s, c, r, w.Notes, "WorkOrderNote", d =>
                {
                    s.Log(0, w.Id, w.Title, Me(c), 1, null, d);
                    s.Notify(w, Me(c), "WoNotesAdded", $"{Me(c).Name} added a note to {w.Title}.");
                });
            });
            api.MapPost("/WorkOrder/edit-note", (HttpContext c, NoteReq r) =>
            {
                var w = Visible(s, c, r.WorkOrderId);
                return EditNote(c, r, w?.Notes.FirstOrDefault(x => x.Id == r.Id), "WorkOrderNote", d => s.Log(0, w.Id, w.Title, Me(c), 2, null, d));
            });

            api.MapGet("/work-order/{id:int}/sub-tasks", (HttpContext c, int id) =>
                Visible(s, c, id) is WorkOrder w ? Results.Json(w.SubTasks.Select(t => SubTaskOut(s, w, t))) : Missing("Work order"));
            (WorkOrder, SubTask) FindTask(HttpContext c, int id) =>
                s.WorkOrders.Where(w => Visible(s, c, w.Id) != null).SelectMany(w => w.SubTasks.Select(t => (w, t))).FirstOrDefault(x => x.t.Id == id);
            api.MapPost("/work-order/sub-tasks", (HttpContext c, SubTaskReq r) =>
            {
                var w = Visible(s, c, r.WorkOrderId);
                if (w == null) return Missing("Work order");
                if (string.IsNullOrWhiteSpace(r.Task)) return Bad("The task is required.");
                if (s.UnitById(r.UnitId)?.FacilityId != w.FacilityId) return Bad("The unit is not in this facility.");
                var t = new SubTask { Id = s.NextId(), UnitId = r.UnitId, Task = r.Task.Trim() };
                w.SubTasks.Add(t);
                s.Log(0, w.Id, w.Title, Me(c), 1, t.Id, D("SubTask", null, t.Task));
                s.Notify(w, Me(c), "WoSubTaskAdded", $"{Me(c).Name} added a sub-task to {w.Title}.");
                return Results.Json(SubTaskOut(s, w, t));
            });
            api.MapPut("/work-order/sub-tasks/{id:int}", (HttpContext c, int id, SubTaskReq r) =>
            {
                var (w, t) = FindTask(c, id);
                if (t == null) return Missing("Sub-task");
                if (string.IsNullOrWhiteSpace(r.Task)) return Bad("The task is required.");
                if (s.UnitById(r.UnitId)?.FacilityId != w.FacilityId) return Bad("The unit is not in this facility.");
                s.Log(0, w.Id, w.Title, Me(c), 2, t.Id, D("SubTask", $"{s.UnitById(t.UnitId)?.Name}: {t.Task}", $"{s.UnitById(r.UnitId)?.Name}: {r.Task.Trim()}"));
                t.Task = r.Task.Trim();
                t.UnitId = r.UnitId;
                return Str("Sub-task updated.");
            });
            api.MapPut("/work-order/sub-tasks/{id:int}/{state:int}", (HttpContext c, int id, int state) =>
            {
                var (w, t) = FindTask(c, id);
                if (t == null) return Missing("Sub-task");
                if (state is < 1 or > 2) return Bad("Unknown sub-task state.");
                if (t.State != state)
                {
                    s.Log(0, w.Id, w.Title, Me(c), 7, t.Id, D("SubTaskState", t.State == 1 ? "Open" : "Closed", state == 1 ? "Open" : "Closed"));
                    t.State = state;
                    if (state == 2) s.Notify(w, Me(c), "WoSubTaskClosed", $"{Me(c).Name} closed the sub-task {t.Task}.");
                }
                return Str("Sub-task updated.");
            });
            api.MapDelete("/work-order/sub-tasks/{id:int}", (HttpContext c, int id) =>
            {
                var (w, t) = FindTask(c, id);
                if (t == null) return Missing("Sub-task");
                w.SubTasks.Remove(t);
                s.Log(0, w.Id, w.Title, Me(c), 3, t.Id, D("SubTask", t.Task, null));
                s.Notify(w, Me(c), "WoSubTaskDeleted", $"{Me(c).Name} deleted the sub-task {t.Task}.");
                return Str("Sub-task deleted.");
            });

            api.MapPost("/workOrder/upload-photo", async (HttpContext c) =>
            {
                var (p, answer) = await SavePhoto(s, c.Request);
                return p == null ? Bad("No file was sent.") : Results.Json(answer);
            });
            api.MapPost("/WorkOrder/upload-work-order-photo/{id:int}", async (HttpContext c, int id) =>
            {
                var w = Visible(s, c, id);
                if (w == null) return Missing("Work order");
                var (p, answer) = await SavePhoto(s, c.Request);
                if (p == null) return Bad("No file was sent.");
                w.PhotoIds.Add(p.Id);
                s.Log(0, w.Id, w.Title, Me(c), 2, null, D("Photo", null, p.FileName));
                return Results.Json(answer);
            });
            api.MapPost("/workOrder/delete-photo/{fileName}", (HttpContext c, string fileName) =>
            {
                var p = s.Photos.FirstOrDefault(x => x.FileName == fileName);
                if (p == null) return Missing("Photo");
                s.Photos.Remove(p);
                foreach (var w in s.WorkOrders.Where(w => w.PhotoIds.Remove(p.Id)))
                    s.Log(0, w.Id, w.Title, Me(c), 2, null, D("Photo", p.FileName, null));
                return Str("Photo deleted.");
            });
        }
    }
}
