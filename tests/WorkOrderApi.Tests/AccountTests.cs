/*
 * Exercises the account routes through LoginManager and the other client managers, against the
 * server that ServerFixture shares across the api collection. Requests carry whatever
 * AppSecurity.Token holds, so each test clears or sets it first. Tests that change a seeded
 * password or time zone set it back before ending, so the other tests can still sign in with the
 * seeded values.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using WorkOrder.Helpers;
using WorkOrder.Managers;
using WorkOrder.Models;
using Xunit;

namespace ApiTests
{
    public class AccountTests : ApiTest
    {
        readonly LoginManager login = new LoginManager();

        public AccountTests(ServerFixture server) : base(server) { }

        [Fact]
        public async Task Login_answers_a_token_with_the_claims_the_apps_read_and_400_for_a_wrong_password()
        {
            // Cleared so the logins go out without a token left by another test.
            AppSecurity.Token = null;
            var bad = await login.CreateLogin("tom@harbor.test", "not-his");
            Assert.Equal(400, bad.StatusCode);
            Assert.False(bad.IsSuccess);
            // An unknown account gets 400, the same as a wrong password.
            Assert.Equal(400, (await login.CreateLogin("gone@harbor.test", "Gone#2024")).StatusCode);

            // The email is given in mixed case, so login must match it regardless of case.
            var ok = await login.CreateLogin("Tom@Harbor.test", "Tomtom#2024");
            Assert.True(ok.IsSuccess, ok.Message);
            // Decodes the token payload and checks the claim types company_id, given_name, nameid
            // and role with their values for Tom.
            var claims = JwtCracker.DecodeJwt(ok.Data);
            Assert.Equal("1", claims.Find(c => c.Type == "company_id").Value);
            Assert.Equal("Tom Baker", claims.Find(c => c.Type == "given_name").Value);
            Assert.Equal(Tom, claims.Find(c => c.Type == "nameid").Value);
            Assert.Equal("ClientPersonnel", claims.Find(c => c.Type == "role").Value);

            // The refresh and the reset check need the token just issued, so it is stored first.
            AppSecurity.Token = ok.Data;
            var fresh = await login.GetUpdatedToken();
            Assert.Equal(Tom, JwtCracker.DecodeJwt(fresh.Data).Find(c => c.Type == "nameid").Value);
            Assert.False((await login.CheckUserNeedPasswordReset()).Data);
        }

        [Fact]
        public async Task Without_a_valid_token_every_other_route_answers_401()
        {
            // Covers both a missing token and a malformed one. Each route must answer 401.
            AppSecurity.Token = null;
            Assert.Equal(401, (await WorkOrders.GetWorkOrderDetail(1)).StatusCode);
            Assert.Equal(401, (await new NotificationManager().GetActiveNotificationCount()).StatusCode);
            AppSecurity.Token = "not.a.token";
            Assert.Equal(401, (await WorkOrders.GetCompanyName("1")).StatusCode);
        }

        [Fact]
        public async Task A_user_who_must_reset_sets_a_new_password_on_login()
        {
            // The seeded new account starts flagged for a reset. After ChangeResetPassword, a
            // fresh login with the new password shows the flag cleared.
            await As("new@harbor.test", "Temp#2024");
            Assert.True((await login.CheckUserNeedPasswordReset()).Data);
            var r = await login.ChangeResetPassword("Nina#Fresh1");
            Assert.True(r.IsSuccess, r.Message);
            await As("new@harbor.test", "Nina#Fresh1");
            Assert.False((await login.CheckUserNeedPasswordReset()).Data);
        }

        [Fact]
        public async Task Profile_reads_and_updates_show_the_time_zone_offset()
        {
            await As("owner@harbor.test", "Owner#2024");
            var p = await login.GetProfile(Owner);
            // The owner's seeded zone reads -05:00. After switching to India Standard Time, both
            // the update reply and a later read show +05:30.
            Assert.Equal("-05:00", p.Data.TimeZoneOffset);

            var zones = await new ProfileManager().GetTimezonesListAsync();
            Assert.Contains(zones.Data, z => z.StandardName == "India Standard Time" && z.CurrentUtcOffset == "+05:30");

            var updated = await login.UpdateProfile(new { TimeZone = "India Standard Time", Phone = "5550999" });
            Assert.Equal("+05:30", updated.Data.TimeZoneOffset);
            Assert.Equal("+05:30", (await login.GetProfile(Owner)).Data.TimeZoneOffset);
            // An unknown zone and an email already held by Tom both give 400.
            Assert.Equal(400, (await login.UpdateProfile(new { TimeZone = "Mars Time" })).StatusCode);
            Assert.Equal(400, (await login.UpdateProfile(new { Email = "tom@harbor.test" })).StatusCode);
            // Puts the zone back for other tests. The phone change is left as it is.
            await login.UpdateProfile(new { TimeZone = "Eastern Standard Time" });
        }

        [Fact]
        public async Task Change_password_checks_the_current_one()
        {
            await As("owner@harbor.test", "Owner#2024");
            // Changes the password and back again, because other tests sign in with Owner#2024.
            // Between the two changes the old password no longer logs in.
            Assert.Equal(400, (await login.ChangePassword("wrong", "Owner#2025")).StatusCode);
            Assert.True((await login.ChangePassword("Owner#2024", "Owner#2025")).IsSuccess);
            AppSecurity.Token = null;
            Assert.Equal(400, (await login.CreateLogin("owner@harbor.test", "Owner#2024")).StatusCode);
            await As("owner@harbor.test", "Owner#2025");
            Assert.True((await login.ChangePassword("Owner#2025", "Owner#2024")).IsSuccess);
        }

        [Fact]
        public async Task Forgot_password_mails_a_link_whose_key_and_secret_reset_it()
        {
            AppSecurity.Token = null;
            // An unknown email gets 400.
            Assert.Equal(400, (await login.ForgotPassword("nobody@harbor.test")).StatusCode);
            var sent = await login.ForgotPassword("maria@harbor.test");
            Assert.True(sent.IsSuccess, sent.Message);

            var body = Server.Store.Outbox.Last(m => m.To == "maria@harbor.test").Body;
            // Takes the mail body from key= onward, splits it on & and keeps the text after each
            // first =. For example, key=K&s=S gives {K, S}, so args[0] is the key and args[1] the
            // secret.
            var args = body.Substring(body.IndexOf("key=")).Split('&').Select(a => a.Split('=')[1]).ToArray();
            Assert.Equal(400, (await login.ResetPassword(args[0], "wrong", "Maria#Reset1")).StatusCode);
            Assert.True((await login.ResetPassword(args[0], args[1], "Maria#Reset1")).IsSuccess);
            // The same key and secret fail the second time, so a reset link works once.
            Assert.Equal(400, (await login.ResetPassword(args[0], args[1], "Maria#Again1")).StatusCode);

            await As("maria@harbor.test", "Maria#Reset1");
            // Restores Maria#2024, the password AsMaria signs in with.
            Assert.True((await login.ChangePassword("Maria#Reset1", "Maria#2024")).IsSuccess);
        }

        [Fact]
        public async Task Profile_photo_upload_is_stored_and_served()
        {
            await AsTom();
            var image = new byte[] { 0xFF, 0xD8, 0xFF, 1, 2, 3 };
            // Tom gets 403 uploading for the owner but may upload his own photo. The bytes served
            // from FileURL must equal those sent.
            Assert.Equal(403, (await WorkOrders.UploadImageProfile(Owner, image)).StatusCode);
            var r = await WorkOrders.UploadImageProfile(Tom, image);
            Assert.True(r.IsSuccess, r.Message);
            using var http = new HttpClient();
            Assert.Equal(image, await http.GetByteArrayAsync(r.Data.FileURL));
        }
    }
}
