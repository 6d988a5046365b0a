// Stand-in for the work-order REST server that the mobile apps call (the real one can't be had here):
// its data, held in memory and seeded at start from seed.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace WorkOrderApi
{
    public class Company { public int Id; public string Name; public string AccountOwnerId; }
    public class TimeZoneItem { public string StandardName; public string CurrentUtcOffset; public string IsCurrentlyDst; }
    public class Facility { public int Id; public string Name; public string PropertyManagerId; }
    public class Unit { public int Id; public string Name; public int FacilityId; public bool IsUnrentable; }
    public class Category { public int Id; public string Name; public int Type; public int? DueDateDuration; public int? WorkOrderPriority; public bool IsUnrentable; public bool IsInactive; }
    public class VendorType { public int Key; public string Value; }

    public class User
    {
        public string Id, Email, Password, FirstName, LastName, Phone, Role, TimeZone, ProfileImage, ResetKey, ResetSecret;
        public List<int> FacilityIds = new List<int>();
        public bool NeedsPasswordReset, IsInactive;
        public bool SendEmailNotification = true, SendInAppNotification = true;
        public DateTime CreatedOn;
        public string Name => FirstName + " " + LastName;
    }

    public class NoteItem
    {
        public int Id;
        [JsonPropertyName("note")] public string Text;
        public string CreatedById;
        public DateTime CreatedOn;
        public DateTime? UpdatedOn;
    }

    public class Vendor
    {
        public int Id, VendorTypeId;
        public string Name, Email, Phone, CellPhone, ProviderFirstName, ProviderLastName, InsurancePolicyName, InsurancePolicyNumber;
        public DateTime? ExpirationDate;
        public DateTime CreatedOn;
        public List<int> FacilityIds = new List<int>();
        public List<NoteItem> Notes = new List<NoteItem>();
    }

    public class SubTask { public int Id, UnitId, State = 1; public string Task; }

    public class Photo { public int Id; public string FileName, OriginalFileName, ContentType; public byte[] Bytes; }

    /// <summary>Reads a number, a numeric string, or ""/null (as null): the apps send RepeatEveryNMonth both ways.</summary>
    public class LooseIntConverter : JsonConverter<int?>
    {
        public override int? Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
        {
            if (r.TokenType == JsonTokenType.Number) return r.GetInt32();
            if (r.TokenType == JsonTokenType.String && int.TryParse(r.GetString(), out var n)) return n;
            return null;
        }
        public override void Write(Utf8JsonWriter w, int? v, JsonSerializerOptions o)
        {
            if (v.HasValue) w.WriteNumberValue(v.Value); else w.WriteNullValue();
        }
    }

    public class Recurrence
    {
        public int Id, WorkOrderId, Frequency;
        public bool IsSunday, IsMonday, IsTuesday, IsWednesday, IsThursday, IsFriday, IsSaturday, IsProcessed;
        public int? RepeatEveryNWeek;
        public List<int> RepeatEveryMonthOn;
        [JsonConverter(typeof(LooseIntConverter))] public int? RepeatEveryNMonth;
        public DateTime? StartOn, TerminateOn;
    }

    public class WorkOrder
    {
        public int Id, FacilityId, WorkOrderStatus = 1, WorkOrderPriority = 1;
        public int? UnitId, CategoryId;
        public string Title, Description, AssignedToId, CreatedById, FollowUpAssigneeId, FollowUpInstruction;
        public DateTime CreatedOn;
        public DateTime? DueDate, ClosedOn;
        public bool CreatedAutomatically, IsRecurring, Deleted;
        public bool SendReadReceiptEmailNotifications, SendReadReceiptInAppNotifications, SendEmailNotificationsToWatchers, SendInAppNotificationsToWatchers;
        public Recurrence WorkOrderRecurrence;
        public List<string> WatchersIds = new List<string>();
        public List<int> PhotoIds = new List<int>();
        public List<NoteItem> Notes = new List<NoteItem>();
        public List<SubTask> SubTasks = new List<SubTask>();
    }

    public class Notification
    {
        public int Id;
        public string UserId, NotificationType, EntityId, Content, Action;
        public DateTime CreatedOn;
        public bool IsRead, IsRemoved;
    }

    public class LogDetail { public string FieldName, OldValue, NewValue; }

    public class LogEntry
    {
        public Guid Id;
        public int EntityType, EntityId, ActionType;
        public string EntityValue, CreatedById;
        public int? SubTaskId;
        public DateTime CreatedOn;
        public List<LogDetail> Details = new List<LogDetail>();
    }

    public class Mail { public string From, To, Subject, Body; public DateTime SentOn; }

    public class Store
    {
        public Company Company;
        public List<TimeZoneItem> Timezones = new List<TimeZoneItem>();
        public List<Facility> Facilities = new List<Facility>();
        public List<Unit> Units = new List<Unit>();
        public List<User> Users = new List<User>();
        public List<Category> Categories = new List<Category>();
        public List<VendorType> VendorTypes = new List<VendorType>();
        public List<Vendor> Vendors = new List<Vendor>();
        public List<WorkOrder> WorkOrders = new List<WorkOrder>();
        public List<Notification> Notifications = new List<Notification>();
        public List<LogEntry> Logs = new List<LogEntry>();
        public List<Photo> Photos = new List<Photo>();
        /// <summary>Mails the server would send (reset links, reports); nothing leaves this machine.</summary>
        public List<Mail> Outbox = new List<Mail>();
        int lastId;

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { IncludeFields = true };

        public static Store Load(string path)
        {
            var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json);
            // Ids handed out later start above every seeded id, whatever its kind.
            s.lastId = new[] { 0 }.Concat(s.WorkOrders.Select(w => w.Id)).Concat(s.WorkOrders.SelectMany(w => w.Notes.Select(n => n.Id)))
                .Concat(s.WorkOrders.SelectMany(w => w.SubTasks.Select(t => t.Id))).Concat(s.Vendors.SelectMany(v => v.Notes.Select(n => n.Id)))
                .Concat(s.Notifications.Select(n => n.Id)).Max();
            return s;
        }

        public int NextId() => ++lastId;

        public User UserById(string id) => Users.FirstOrDefault(u => string.Equals(u.Id, id, StringComparison.OrdinalIgnoreCase));
        public Facility FacilityById(int id) => Facilities.FirstOrDefault(f => f.Id == id);
        public Unit UnitById(int? id) => Units.FirstOrDefault(u => u.Id == id);
        public Category CategoryById(int? id) => Categories.FirstOrDefault(c => c.Id == id);
        public WorkOrder WorkOrderById(int id) => WorkOrders.FirstOrDefault(w => w.Id == id && !w.Deleted);
        public string UserName(string id) => UserById(id)?.Name;
        public string TimeZoneOffset(string name) => Timezones.FirstOrDefault(t => t.StandardName == name)?.CurrentUtcOffset ?? "+00:00";

        /// <summary>Facilities a user works in: the account owner sees the whole company, the others their own.</summary>
        public IEnumerable<Facility> FacilitiesOf(User u) =>
            u.Role == "AccountOwner" ? Facilities : Facilities.Where(f => u.FacilityIds.Contains(f.Id));

        public LogEntry Log(int entityType, int entityId, string entityValue, User by, int actionType, int? subTaskId, params LogDetail[] details)
        {
            var e = new LogEntry
            {
                Id = Guid.NewGuid(), EntityType = entityType, EntityId = entityId, EntityValue = entityValue, CreatedById = by.Id,
                ActionType = actionType, SubTaskId = subTaskId, CreatedOn = DateTime.UtcNow, Details = details.ToList()
            };
            Logs.Add(e);
            return e;
        }

        /// <summary>Tells the assignee, the creator and the watchers of a work order, all but the one who acted.</summary>
        public void Notify(WorkOrder w, User actor, string type, string content, IEnumerable<string> extra = null)
        {
            var to = new[] { w.AssignedToId, w.CreatedById }.Concat(w.WatchersIds ?? new List<string>()).Concat(extra ?? new string[0])
                .Where(id => id != null && id != actor.Id && UserById(id) is User u && !u.IsInactive).Distinct();
            foreach (var id in to)
                Notifications.Add(new Notification
                {
                    Id = NextId(), UserId = id, NotificationType = type, EntityId = w.Id.ToString(), Content = content,
                    Action = "OpenWorkOrder", CreatedOn = DateTime.UtcNow
                });
        }
    }
}
