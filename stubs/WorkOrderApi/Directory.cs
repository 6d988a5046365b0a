// Stand-in for the work-order REST server that the mobile apps call (the real one can't be had here):
// the vendor directory, vendor notes, mails and the company-wide activity log.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace WorkOrderApi
{
    public class Receiver { public string Id, Email; }
    public class MailReq { public string SenderName, SenderEmail, Receiver, Subject, Body, WorkOrderId; public List<Receiver> Receivers; }

    public static partial class Program
    {
        static string TypeName(Store s, Vendor v) => s.VendorTypes.FirstOrDefault(t => t.Key == v.VendorTypeId)?.Value;

        static void MapDirectory(RouteGroupBuilder api, Store s)
        {
            api.MapGet("/Vendor/list", (HttpContext c) =>
            {
                var q = c.Request.Query;
                int Int(string key) => int.TryParse(q[key], out var n) ? n : 0;
                if (Int("CompanyId") != 0 && OtherCompany(s, Int("CompanyId").ToString())) return Results.Json("Not your company.", statusCode: 403);
                var key = q["FilterKey"].ToString().Trim();
                var found = s.Vendors.Where(v => (Int("VendorTypeId") == 0 || v.VendorTypeId == Int("VendorTypeId"))
                    && (key == "" || new[] { v.Name, v.Email, v.Phone, v.CellPhone, TypeName(s, v) }.Any(t => t != null && t.Contains(key, StringComparison.OrdinalIgnoreCase))));
                Func<Vendor, string> by = q["SortBy"].ToString().ToLowerInvariant() switch { "email" => v => v.Email, "type" => v => TypeName(s, v), _ => v => v.Name };
                var sorted = (q["SortDir"] == "desc" ? found.OrderByDescending(by, StringComparer.OrdinalIgnoreCase) : found.OrderBy(by, StringComparer.OrdinalIgnoreCase)).ToList();
                var page = sorted.Skip(Int("Start")).Take(Int("Limit") > 0 ? Int("Limit") : int.MaxValue).Select(v => new
                {
                    id = v.Id, vendorId = v.Id, name = v.Name, vendorTypeId = v.VendorTypeId, type = TypeName(s, v), email = v.Email, emailAddress = v.Email,
                    phone = v.Phone, cellPhone = v.CellPhone
                });
                return Results.Json(new { draw = q["Draw"].ToString() is var d && d != "" ? d : "1", recordsTotal = s.Vendors.Count, recordsFiltered = sorted.Count, data = page, error = (string)null });
            });
            api.MapGet("/Vendor/get-detail/{id:int}", (int id) =>
            {
                var v = s.Vendors.FirstOrDefault(x => x.Id == id);
                if (v == null) return Missing("Vendor");
                return Results.Json(new
                {
                    id = v.Id, clientId = s.Company.Id, name = v.Name, vendorTypeId = v.VendorTypeId, type = TypeName(s, v), email = v.Email, phone = v.Phone,
                    cellPhone = v.CellPhone, createdTimestamp = v.CreatedOn, providerFirstName = v.ProviderFirstName, providerLastName = v.ProviderLastName,
                    insurancePolicyName = v.InsurancePolicyName, insurancePolicyNumber = v.InsurancePolicyNumber, expirationDate = v.ExpirationDate,
                    assignedFacilityIds = v.FacilityIds, facilityName = string.Join(", ", v.FacilityIds.Select(f => s.FacilityById(f)?.Name)),
                    attachments = new object[0]
                });
            });
            api.MapGet("/Vendor/get-type-select-list-items", () => Results.Json(s.VendorTypes.Select(t => new { key = t.Key, value = t.Value, isChecked = false })));

            api.MapGet("/VendorNote/list/{vendorId:int}", (int vendorId) =>
                s.Vendors.FirstOrDefault(x => x.Id == vendorId) is Vendor v ? Results.Json(v.Notes.OrderByDescending(n => n.CreatedOn).Select(n => NoteOut(s, n))) : Missing("Vendor"));
            api.MapGet("/VendorNote/get-for-edit/{noteId:int}", (int noteId) =>
                s.Vendors.SelectMany(v => v.Notes).FirstOrDefault(n => n.Id == noteId) is NoteItem n
                    ? Results.Json(new { id = n.Id, note = n.Text, createdOn = n.CreatedOn, updatedOn = n.UpdatedOn }) : Missing("Note"));
            api.MapPost("/VendorNote/add", (HttpContext c, NoteReq r) =>
            {
                var v = s.Vendors.FirstOrDefault(x => x.Id == r.VendorId);
                if (v == null) return Missing("Vendor");
                return AddNote(s, c, r, v.Notes, "VendorNote", d => s.Log(1, v.Id, v.Name, Me(c), 1, null, d));
            });
            api.MapPost("/VendorNote/edit", (HttpContext c, NoteReq r) =>
            {
                var v = s.Vendors.FirstOrDefault(x => x.Notes.Any(n => n.Id == r.Id));
                return EditNote(c, r, v?.Notes.First(x => x.Id == r.Id), "VendorNote", d => s.Log(1, v.Id, v.Name, Me(c), 2, null, d));
            });

            api.MapPost("/email/send-single", (HttpContext c, MailReq r) =>
            {
                if (string.IsNullOrWhiteSpace(r.Receiver) || !r.Receiver.Contains('@')) return Bad("A receiver email address is required.");
                if (string.IsNullOrWhiteSpace(r.Subject)) return Bad("The subject is required.");
                s.Outbox.Add(new Mail { From = $"{r.SenderName ?? Me(c).Name} <{r.SenderEmail ?? Me(c).Email}>", To = r.Receiver.Trim(), Subject = r.Subject, Body = r.Body, SentOn = DateTime.UtcNow });
                return Str("Email sent.");
            });
            api.MapPost("/WorkOrder/report-issue", (HttpContext c, MailReq r) =>
            {
                var w = int.TryParse(r.WorkOrderId, out var id) ? Visible(s, c, id) : null;
                if (w == null) return Missing("Work order");
                var to = (r.Receivers ?? new List<Receiver>()).Where(x => !string.IsNullOrWhiteSpace(x.Email)).ToList();
                if (to.Count == 0) return Bad("Select at least one receiver.");
                if (string.IsNullOrWhiteSpace(r.Subject)) return Bad("The subject is required.");
                foreach (var x in to)
                    s.Outbox.Add(new Mail { From = Me(c).Email, To = x.Email.Trim(), Subject = r.Subject, Body = $"Work order #{w.Id} {w.Title}\n{r.Body}", SentOn = DateTime.UtcNow });
                var users = to.Select(x => s.UserById(x.Id)?.Id).Where(x => x != null).ToList();
                s.Notify(new WorkOrder { Id = w.Id, WatchersIds = users }, Me(c), "WoIssueReported", $"{Me(c).Name} reported an issue on {w.Title}: {r.Subject}");
                return Str("Issue reported.");
            });

            // The company log speaks of the records' own fields; sub-tasks, photos, due dates and vendor notes stay in a record's history.
            var companyFields = new[] { null, "AssignedToName", "Title", "WorkOrderStatus", "WorkOrderPriority", "WorkOrderCategory", "Description", "FacilityId", "UnitId", "WorkOrderNote", "Name", "VendorType", "Address", "Phone", "Email", "BankAccount" };
            IEnumerable<(LogEntry e, LogDetail d, int i)> Rows() => s.Logs.OrderByDescending(e => e.CreatedOn)
                .SelectMany(e => e.Details.Count == 0 ? new[] { (e, new LogDetail(), 0) } : e.Details.Select((d, i) => (e, d, i))).Where(x => companyFields.Contains(x.d.FieldName));
            // A work order's creation is a row of the record itself, with no field name, and a note added to it a change of the work order, as the mobile log words them.
            api.MapGet("/ActivityLog/get-list-for-mobile", (int? offset, int? limit) =>
                Results.Json(Rows().Skip(offset ?? 0).Take(limit > 0 ? limit.Value : int.MaxValue).Select(x =>
                {
                    var by = s.UserById(x.e.CreatedById);
                    return new
                    {
                        id = $"{x.e.Id}-{x.i}", activityLogId = x.e.Id.ToString(), entityType = x.e.EntityType, entityTypeName = x.e.EntityType == 0 ? "WorkOrder" : "Vendor",
                        entityId = x.e.EntityId.ToString(), entityValue = x.e.EntityValue, createdById = by?.Id, createdByName = by?.Name, createdByRole = by?.Role,
                        createdOn = x.e.CreatedOn, fieldName = x.e.ActionType == 1 && x.d.FieldName == "Title" ? null : x.d.FieldName, oldValue = x.d.OldValue, newValue = x.d.NewValue, actionType = x.e.ActionType,
                        actionTypeName = x.e.ActionType switch { 1 when x.d.FieldName != "WorkOrderNote" => "Insert", 3 => "Delete", _ => "Update" }, currentDateTime = DateTime.UtcNow
                    };
                })));
            api.MapGet("/ActivityLog/get-count-for-mobile", () => Results.Json(Rows().Count()));
        }
    }
}
