// Stand-in for the work-order REST server that the mobile apps call (the real one can't be had here):
// the program's start, sign-in with JWTs, and the account, company, facility, unit and notification routes.
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;

namespace WorkOrderApi
{
    public class LoginReq { public string Username, Password; }
    public class RecoverReq { public string Email; }
    public class ResetReq { public string Key, Secret, NewPassword, NewPasswordConfirm; }
    public class PasswordReq { public string CurrentPassword, NewPassword, ConfirmPassword; }
    public class ProfileReq { public string FirstName, LastName, Email, Phone, TimeZone; public bool? SendEmailNotification, SendInAppNotification; }

    public static partial class Program
    {
        const string Issuer = "workorder-api", Audience = "workorder-apps";
        static readonly SymmetricSecurityKey Key = new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32));
        static readonly HashSet<string> Open = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "/api/Account/token", "/api/Account/recover", "/api/Account/reset" };

        public static void Main(string[] args) => Create(args).Run();

        /// <summary>Builds the server on the URL given by --urls (default http://127.0.0.1:5080); the Store is a service.</summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.IncludeFields = true);
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);
            var app = builder.Build();

            var gate = new SemaphoreSlim(1);
            app.Use(async (ctx, next) =>
            {
                var path = ctx.Request.Path.Value ?? "";
                if (!path.StartsWith("/uploads/", StringComparison.OrdinalIgnoreCase) && !Open.Contains(path.TrimEnd('/')))
                {
                    await gate.WaitAsync();
                    try { ctx.Items["user"] = Authenticate(store, ctx.Request.Headers.Authorization.ToString()); } finally { gate.Release(); }
                    if (ctx.Items["user"] == null)
                    {
                        ctx.Response.StatusCode = 401;
                        await ctx.Response.WriteAsJsonAsync("Sign in first: a valid Bearer token is needed.");
                        return;
                    }
                }
                // One request at a time works on the in-memory data.
                await gate.WaitAsync();
                try { await next(); } finally { gate.Release(); }
            });

            app.MapGet("/uploads/{name}", (string name) =>
            {
                var p = store.Photos.FirstOrDefault(x => x.FileName == name);
                return p == null ? Results.NotFound() : Results.File(p.Bytes, p.ContentType);
            });
            var api = app.MapGroup("/api");
            MapAccount(api, store);
            MapWorkOrders(api, store);
            MapDirectory(api, store);
            return app;
        }

        static string Token(Store s, User u)
        {
            var claims = new[]
            {
                new Claim("company_id", s.Company.Id.ToString()), new Claim("given_name", u.Name),
                new Claim("nameid", u.Id), new Claim("role", u.Role), new Claim("email", u.Email)
            };
            var t = new JwtSecurityToken(Issuer, Audience, claims, DateTime.UtcNow, DateTime.UtcNow.AddHours(12),
                new SigningCredentials(Key, SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(t);
        }

        static User Authenticate(Store s, string header)
        {
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
            var p = new TokenValidationParameters { ValidIssuer = Issuer, ValidAudience = Audience, IssuerSigningKey = Key };
            try
            {
                new JwtSecurityTokenHandler { MapInboundClaims = false }.ValidateToken(header.Substring(7).Trim(), p, out var token);
                var u = s.UserById(((JwtSecurityToken)token).Claims.First(c => c.Type == "nameid").Value);
                return u == null || u.IsInactive ? null : u;
            }
            catch (Exception) { return null; }
        }

        internal static User Me(HttpContext c) => (User)c.Items["user"];
        internal static IResult Str(string s) => Results.Json(s);
        /// <summary>A 400 whose body is a JSON list of messages, as the apps strip and show it.</summary>
        internal static IResult Bad(string message) => Results.Json(new[] { message }, statusCode: 400);
        internal static IResult Missing(string what) => Results.Json(what + " not found.", statusCode: 404);
        internal static bool OtherCompany(Store s, string companyId) => companyId != s.Company.Id.ToString();

        internal static object Assignee(User u) => new { id = u.Id, firstName = u.FirstName, lastName = u.LastName, email = u.Email, name = u.Name };

        static object Profile(Store s, User u) => new
        {
            id = u.Id, userId = u.Id, firstName = u.FirstName, lastName = u.LastName, name = u.Name, email = u.Email, phone = u.Phone,
            role = u.Role, companyId = s.Company.Id, companyName = s.Company.Name, timeZone = u.TimeZone,
            timeZoneOffset = s.TimeZoneOffset(u.TimeZone), profileImage = u.ProfileImage, createdOn = u.CreatedOn,
            sendEmailNotification = u.SendEmailNotification, sendInAppNotification = u.SendInAppNotification
        };

        /// <summary>Keeps an uploaded photo in memory and gives the URL that serves it.</summary>
        internal static async Task<(Photo, object)> SavePhoto(Store s, HttpRequest req)
        {
            if (!req.HasFormContentType) return (null, null);
            var form = await req.ReadFormAsync();
            var f = form.Files["file"];
            if (f == null || f.Length == 0) return (null, null);
            using var ms = new MemoryStream();
            await f.CopyToAsync(ms);
            var bytes = ms.ToArray();
            bool jpeg = bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8;
            var p = new Photo
            {
                Id = s.NextId(), Bytes = bytes, OriginalFileName = f.FileName, ContentType = jpeg ? "image/jpeg" : "image/png",
                FileName = Guid.NewGuid().ToString("N") + (jpeg ? ".jpg" : ".png")
            };
            s.Photos.Add(p);
            return (p, new { id = p.Id, fileName = p.FileName, originalFileName = p.OriginalFileName, fileUrl = PhotoUrl(req, p) });
        }

        internal static string PhotoUrl(HttpRequest req, Photo p) => $"{req.Scheme}://{req.Host}/uploads/{p.FileName}";

        static void MapAccount(RouteGroupBuilder api, Store s)
        {
            api.MapPost("/Account/token", (LoginReq r) =>
            {
                var u = s.Users.FirstOrDefault(x => string.Equals(x.Email, r.Username?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (u == null || u.IsInactive || u.Password != r.Password) return Bad("Invalid email address or password.");
                return Str(Token(s, u));
            });
            api.MapGet("/Account/get-updated-token", (HttpContext c) => Str(Token(s, Me(c))));
            api.MapPost("/Account/recover", (RecoverReq r) =>
            {
                var u = s.Users.FirstOrDefault(x => string.Equals(x.Email, r.Email?.Trim(), StringComparison.OrdinalIgnoreCase) && !x.IsInactive);
                if (u == null) return Bad("No account uses this email address.");
                u.ResetKey = Guid.NewGuid().ToString("N");
                u.ResetSecret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                var body = $"Reset your password: key={u.ResetKey}&secret={u.ResetSecret}";
                s.Outbox.Add(new Mail { From = "no-reply@workorder.test", To = u.Email, Subject = "Password reset", Body = body, SentOn = DateTime.UtcNow });
                Console.WriteLine($"Mail to {u.Email}: {body}");
                return Str("A link to reset your password has been sent to your email address.");
            });
            api.MapPost("/Account/reset", (ResetReq r) =>
            {
                var u = s.Users.FirstOrDefault(x => x.ResetKey != null && x.ResetKey == r.Key && x.ResetSecret == r.Secret);
                if (u == null) return Bad("The reset link is invalid or has been used.");
                if (string.IsNullOrEmpty(r.NewPassword) || r.NewPassword != r.NewPasswordConfirm) return Bad("The passwords do not match.");
                u.Password = r.NewPassword;
                u.ResetKey = u.ResetSecret = null;
                u.NeedsPasswordReset = false;
                return Str("Your password has been reset.");
            });
            api.MapGet("/account/get-detail/{userId}", (string userId) =>
                s.UserById(userId) is User u ? Results.Json(Profile(s, u)) : Missing("User"));
            api.MapPost("/account/update-profile", (HttpContext c, ProfileReq r) =>
            {
                var u = Me(c);
                if (r.Email != null && s.Users.Any(x => x != u && string.Equals(x.Email, r.Email.Trim(), StringComparison.OrdinalIgnoreCase)))
                    return Bad("This email address is already in use.");
                if (r.TimeZone != null && !s.Timezones.Any(t => t.StandardName == r.TimeZone)) return Bad("Unknown time zone.");
                u.FirstName = r.FirstName ?? u.FirstName;
                u.LastName = r.LastName ?? u.LastName;
                u.Email = r.Email?.Trim() ?? u.Email;
                u.Phone = r.Phone ?? u.Phone;
                u.TimeZone = r.TimeZone ?? u.TimeZone;
                u.SendEmailNotification = r.SendEmailNotification ?? u.SendEmailNotification;
                u.SendInAppNotification = r.SendInAppNotification ?? u.SendInAppNotification;
                return Results.Json(Profile(s, u));
            });
            api.MapPost("/Account/change-password", (HttpContext c, PasswordReq r) =>
            {
                var u = Me(c);
                if (u.Password != r.CurrentPassword) return Bad("The current password is incorrect.");
                if (string.IsNullOrEmpty(r.NewPassword) || r.NewPassword != r.ConfirmPassword) return Bad("The passwords do not match.");
                u.Password = r.NewPassword;
                return Results.Json(Profile(s, u));
            });
            api.MapPost("/Account/reset-password-on-login", (HttpContext c, PasswordReq r) =>
            {
                var u = Me(c);
                if (string.IsNullOrEmpty(r.NewPassword) || r.NewPassword != r.ConfirmPassword) return Bad("The passwords do not match.");
                u.Password = r.NewPassword;
                u.NeedsPasswordReset = false;
                return Results.Json(Profile(s, u));
            });
            api.MapGet("/Account/check-is-user-need-password-reset", (HttpContext c) => Results.Json(Me(c).NeedsPasswordReset));
            api.MapPost("/Account/upload-file", async (HttpContext c) =>
            {
                var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                var u = s.UserById(form?["UserId"].ToString());
                if (u == null) return Missing("User");
                if (u != Me(c) && Me(c).Role != "AccountOwner") return Results.Json("Only the user or the account owner may change this photo.", statusCode: 403);
                var (p, answer) = await SavePhoto(s, c.Request);
                if (p == null) return Bad("No file was sent.");
                u.ProfileImage = PhotoUrl(c.Request, p);
                return Results.Json(answer);
            });
            api.MapGet("/account/get-list-by-company-id-with-assigned-to-work-order/{companyId}", (string companyId) =>
                OtherCompany(s, companyId) ? Results.Json(new object[0]) :
                Results.Json(s.Users.Where(u => s.WorkOrders.Any(w => !w.Deleted && w.AssignedToId == u.Id)).Select(Assignee)));
            api.MapGet("/account/get-users-by-company-id-with-work-order-creators/{companyId}/{onlyOpen}", (HttpContext c, string companyId, bool onlyOpen) =>
                OtherCompany(s, companyId) ? Results.Json(new object[0]) :
                Results.Json(s.Users.Where(u => s.WorkOrders.Any(w => !w.Deleted && w.CreatedById == u.Id && (!onlyOpen || w.WorkOrderStatus != 4)))
                    .Select(u => new
                    {
                        id = u.Id, firstName = u.FirstName, lastName = u.LastName, email = u.Email, phone = u.Phone, createdOn = u.CreatedOn,
                        isFollowing = s.WorkOrders.Any(w => !w.Deleted && w.CreatedById == u.Id && w.WatchersIds.Contains(Me(c).Id))
                    })));
            api.MapGet("/timezones", () => Results.Json(s.Timezones));

            api.MapGet("/company/get-name-by-id/{companyId}", (string companyId) =>
                OtherCompany(s, companyId) ? Missing("Company") : Str(s.Company.Name));
            api.MapGet("/Company/get-account-owner-detail/{companyId}", (string companyId) =>
            {
                var u = s.UserById(s.Company.AccountOwnerId);
                if (OtherCompany(s, companyId) || u == null) return Missing("Company");
                return Results.Json(new
                {
                    id = u.Id, userId = u.Id, companyId = s.Company.Id, facilityId = u.FacilityIds.FirstOrDefault(), name = u.Name,
                    firstName = u.FirstName, lastName = u.LastName, email = u.Email, isTechnician = false
                });
            });

            api.MapGet("/facility/get-select-list-items/{companyId}", (HttpContext c, string companyId) =>
                Results.Json(OtherCompany(s, companyId) ? new object[0] : s.FacilitiesOf(Me(c)).Select(f => (object)new { id = f.Id, name = f.Name }).ToArray()));
            api.MapGet("/Facility/get-assigned-users-list/{facilityId:int}/{onlyActiveUserGroups}/{onlyActiveUsers}", (int facilityId, bool onlyActiveUsers) =>
                Results.Json(s.Users.Where(u => u.FacilityIds.Contains(facilityId) && !(onlyActiveUsers && u.IsInactive)).Select(Assignee)));
            api.MapGet("/Facility/get-assigned-users-list-by-facility-ids-multi-select", (HttpContext c, int[] facilityIds, bool onlyActiveUsers) =>
            {
                var ids = facilityIds.Length > 0 ? facilityIds : s.FacilitiesOf(Me(c)).Select(f => f.Id).ToArray();
                return Results.Json(s.Users.Where(u => u.FacilityIds.Any(ids.Contains) && !(onlyActiveUsers && u.IsInactive)).Select(Assignee));
            });
            api.MapGet("/Facility/get-property-manager-detail/{facilityId:int}", (int facilityId) =>
            {
                var u = s.UserById(s.FacilityById(facilityId)?.PropertyManagerId);
                return u == null ? Missing("Property manager") : Results.Json(new { id = u.Id, name = u.Name, email = u.Email, phone = u.Phone });
            });

            api.MapGet("/unit/get-select-list-items/{facilityId:int}", (int facilityId) =>
                Results.Json(s.Units.Where(u => u.FacilityId == facilityId).Select(u => new { id = u.Id, name = u.Name })));
            api.MapGet("/unit/get-select-list-items-by-facility-ids", (HttpContext c, int[] facilityIds) =>
            {
                var ids = facilityIds.Length > 0 ? facilityIds : s.FacilitiesOf(Me(c)).Select(f => f.Id).ToArray();
                return Results.Json(s.Units.Where(u => ids.Contains(u.FacilityId)).Select(u => new { id = u.Id, name = u.Name, facilityId = u.FacilityId }));
            });

            IEnumerable<Notification> Mine(HttpContext c) =>
                s.Notifications.Where(n => n.UserId == Me(c).Id && !n.IsRemoved).OrderByDescending(n => n.CreatedOn).ThenByDescending(n => n.Id);
            api.MapGet("/Notification/get-for-mobile", (HttpContext c, int? limit, int? offset) =>
                Results.Json(Mine(c).Skip(offset ?? 0).Take(limit > 0 ? limit.Value : int.MaxValue).Select(n => new
                {
                    id = n.Id.ToString(), notificationType = n.NotificationType, entityId = n.EntityId, createdOn = n.CreatedOn,
                    content = n.Content, action = n.Action, isRead = n.IsRead
                })));
            api.MapGet("/Notification/get-total-count-for-mobile", (HttpContext c) => Str(Mine(c).Count().ToString()));
            api.MapGet("/Notification/get-count-for-mobile", (HttpContext c) => Str(Mine(c).Count(n => !n.IsRead).ToString()));
            api.MapPost("/Notification/mark-as-read/{id:int}", (HttpContext c, int id) =>
            {
                var n = Mine(c).FirstOrDefault(x => x.Id == id);
                if (n == null) return Missing("Notification");
                n.IsRead = true;
                return Str("Notification marked as read.");
            });
            api.MapPost("/notification/mark-all-as-read", (HttpContext c) =>
            {
                foreach (var n in Mine(c)) n.IsRead = true;
                return Str("All notifications marked as read.");
            });
            api.MapPost("/Notification/remove-assignee/{id:int}", (HttpContext c, int id) =>
            {
                var n = Mine(c).FirstOrDefault(x => x.Id == id);
                if (n == null) return Missing("Notification");
                n.IsRemoved = true;
                return Str("Notification removed.");
            });
        }
    }
}
