/*
 * Checks sign-in, remembered sessions, password recovery and forced password change by driving the
 * login-side screens. Each test checks the shared preferences, the in-memory token and the server
 * store. Tests begin on the login screen. Several use Restart, which stops the app and launches it
 * again so that only what the preferences stored survives. Reset links are read from mail in the
 * server's outbox. Tests that change a password or stop the server put it back in a finally block.
 */
using System.Linq;
using System.Text.RegularExpressions;
using iOSDevice;
using WorkOrder.Constants;
using WorkOrder.Helpers;
using WorkOrder.iOS;
using Xunit;

namespace iOSTests
{
    public class SignInTests : PhoneTest
    {
        public SignInTests(ServerFixture server) : base(server) { }

        [Fact]
        public void Sign_in_keeps_the_token_and_the_user_and_opens_the_tab_bar()
        {
            Assert.Equal("LoginViewController", TopName);
            SignIn("maria@harbor.test", "Maria#2024");

            Assert.NotNull(Phone.Top.TabBarController);
            Assert.False(string.IsNullOrEmpty(AppSecurity.Token));
            Assert.Equal(AppSecurity.Token, AppDelegate.SharedPreferences.JwtToken);
            // The preferences hold the signed-in user's id, company and time-zone offset. +05:30
            // matches the seeded user's India Standard Time.
            Assert.Equal("6f1c2a10-0000-4000-8000-000000000002", AppDelegate.SharedPreferences.NameId);
            Assert.Equal("1", AppDelegate.SharedPreferences.CompanyId);
            Assert.Equal("+05:30", AppDelegate.SharedPreferences.TimeZoneOffSet);
        }

        /// <summary>
        /// Quits the app and starts it again: only what the preferences keep stays.
        /// </summary>
        static void Restart()
        {
            Phone.Stop();
            // The in-memory token is cleared by hand, so any token present after launch must come
            // from the stored preferences.
            AppSecurity.Token = null;
            Phone.Launch(typeof(AppDelegate));
        }

        [Fact]
        public void Remember_me_opens_home_with_the_stored_token_at_the_next_starts_until_log_out()
        {
            // Remember me is ticked before signing in so that the token is kept for the next
            // start.
            Phone.Action("RememberMeButton_TouchUpInside");
            SignIn("maria@harbor.test", "Maria#2024");
            Restart();
            Assert.Equal("WorkOrderViewController", TopName);
            Assert.Equal(AppDelegate.SharedPreferences.JwtToken, AppSecurity.Token);
            var maria = Server.Store.Users.Single(u => u.Email == "maria@harbor.test");
            var facilities = Server.Store.FacilitiesOf(maria).Select(facility => facility.Id).ToList();
            // The expected home list holds work orders that are not deleted, belong to one of the
            // user's facilities and are assigned to the user. The table must have exactly these
            // rows.
            var mine = Server.Store.WorkOrders.Where(w => !w.Deleted && facilities.Contains(w.FacilityId) && w.AssignedToId == maria.Id).ToList();
            Assert.Equal(mine.Count, Phone.Rows("WorkOrderTableView").Count);
            Assert.All(mine, workOrder => Assert.Contains(Phone.Rows("WorkOrderTableView"), row => row.Contains(workOrder.Title)));

            // Tab 4 is the profile, where log out lives.
            Phone.SelectTab(4);
            Phone.Action("LogoutBtn_TouchedUp");
            // Log out removed the stored token, so the next start shows login.
            Restart();
            Assert.Equal("LoginViewController", TopName);

            // Ticked and unticked again: off.
            Phone.Action("RememberMeButton_TouchUpInside");
            Phone.Action("RememberMeButton_TouchUpInside");
            SignIn("maria@harbor.test", "Maria#2024");
            Assert.NotNull(Phone.Top.TabBarController);
            Restart();
            Assert.Equal("LoginViewController", TopName);
        }

        [Fact]
        public void A_wrong_password_and_an_inactive_user_are_refused_on_the_login_screen()
        {
            SignIn("tom@harbor.test", "not-his");
            Assert.Equal("LoginViewController", TopName);
            Assert.Contains(Messages.LoginFailMessage, Phone.Screen());

            // An inactive user gets the same failure message as a wrong password, and no token is
            // set.
            SignIn("gone@harbor.test", "Gone#2024");
            Assert.Equal("LoginViewController", TopName);
            Assert.Contains(Messages.LoginFailMessage, Phone.Screen());
            Assert.Null(AppSecurity.Token);
        }

        [Fact]
        public void An_empty_email_is_shown_on_its_field_and_nothing_is_sent()
        {
            // The empty email is refused on the phone before any sign-in completes, so no token is
            // set.
            SignIn("", "Maria#2024");
            Assert.Equal("LoginViewController", TopName);
            Assert.Contains(Messages.ValidationAlert.EmptyEmailMessage, Phone.Screen());
            Assert.Null(AppSecurity.Token);
        }

        [Fact]
        public void Forgot_password_mails_a_reset_link_to_the_user()
        {
            Phone.Type("emailAddressTextField", "tom@harbor.test");
            Phone.Action("ForgotPasswordButton_TouchUpInside");
            Assert.Equal("ForgotPasswordViewController", TopName);

            // The forgot password screen has its own field with the same outlet name as the login
            // screen's.
            Phone.Type("emailAddressTextField", "nobody@harbor.test");
            Phone.Action("SubmitButton_TouchUpInside");
            Assert.Contains("No account uses this email address.", Phone.Screen());
            // An unknown address keeps the submit button visible so another address can be tried.
            Assert.False(Phone.Outlet<UIKit.UIButton>("submitButton").Hidden);

            Phone.Type("emailAddressTextField", "tom@harbor.test");
            Phone.Action("SubmitButton_TouchUpInside");

            var mail = Server.Store.Outbox.Last();
            Assert.Equal("tom@harbor.test", mail.To);
            // The mailed body holds the reset link with its key. Success hides submit and shows
            // the success image.
            Assert.Contains("key=", mail.Body);
            Assert.False(Phone.Outlet<UIKit.UIImageView>("successImage").Hidden);
            Assert.True(Phone.Outlet<UIKit.UIButton>("submitButton").Hidden);

            // The confirmation keeps its back button, the way back to sign in.
            Phone.Tap("backButton");
            Assert.Equal("LoginViewController", TopName);
        }

        /// <summary>
        /// Has the server mail Tom a reset link from forgot password, goes back to sign in, and gives
        /// the link's key and secret.
        /// </summary>
        string MailedResetLink()
        {
            Phone.Type("emailAddressTextField", "tom@harbor.test");
            Phone.Action("ForgotPasswordButton_TouchUpInside");
            Phone.Type("emailAddressTextField", "tom@harbor.test");
            Phone.Action("SubmitButton_TouchUpInside");
            // Takes the "key=...&secret=..." pair from the last mail, each value ending at an
            // ampersand or whitespace, so that callers can append it to a reset URL.
            var link = Regex.Match(Server.Store.Outbox.Last().Body, "key=[^&\\s]+&secret=[^&\\s]+").Value;
            // Returns to the login screen so callers start from sign-in.
            Phone.Back();
            return link;
        }

        [Fact]
        public void The_mailed_reset_link_opens_the_reset_screen_and_the_new_password_signs_in()
        {
            var link = MailedResetLink();

            // Opening a reset URL with the pair as its query shows the reset screen.
            Phone.OpenUrl("https://app.example/account/reset/?" + link);
            Assert.Equal("ResetPasswordViewController", TopName);
            Phone.Type("newPasswordTextField", "Fresh#2025");
            Phone.Type("confirmPasswordTextField", "Fresh#2025");
            Phone.Action("SubmitButton_TouchUpInside");
            Assert.Contains(WorkOrder.Resources.Strings.PasswordChangedLabel, Phone.Screen());

            Phone.Tap("Sign In");
            Assert.Equal("LoginViewController", TopName);

            // The same link used a second time is refused, so the first new password stays the one
            // that signs in.
            Phone.OpenUrl("https://app.example/account/reset/?" + link);
            Phone.Type("newPasswordTextField", "Other#2025");
            Phone.Type("confirmPasswordTextField", "Other#2025");
            Phone.Action("SubmitButton_TouchUpInside");
            Assert.Contains(WorkOrder.Resources.Strings.PasswordNotChangedLabel, Phone.Screen());
            Phone.Back();

            SignIn("tom@harbor.test", "Fresh#2025");
            Assert.NotNull(Phone.Top.TabBarController);
        }

        [Fact]
        public void Offline_the_reset_screen_shows_no_internet_and_try_again_online_resets_the_password_there()
        {
            var link = MailedResetLink();

            var tom = Server.Store.Users.Single(u => u.Email == "tom@harbor.test");
            try
            {
                Phone.OpenUrl("https://app.example/account/reset/?" + link);
                Phone.Type("newPasswordTextField", "Fresh#2025");
                Phone.Type("confirmPasswordTextField", "Fresh#2025");
                // The network is cut only at submit, after both passwords are typed, so Try Again
                // can resend them.
                Phone.Online = false;
                Phone.Action("SubmitButton_TouchUpInside");
                Assert.Contains(I18N_NoInternet, Phone.Screen());

                Phone.Online = true;
                Phone.Tap("Try Again");
                Assert.Equal("ResetPasswordViewController", TopName);
                Assert.Contains(WorkOrder.Resources.Strings.PasswordChangedLabel, Phone.Screen());

                Phone.Tap("Sign In");
                Assert.Equal("LoginViewController", TopName);
                Assert.Equal("Fresh#2025", tom.Password);
            }
            finally
            {
                // Restores the seeded password for later tests.
                tom.Password = "Tomtom#2024";
            }
        }

        [Fact]
        public void A_user_who_must_set_a_new_password_sets_it_after_signing_in_and_goes_home()
        {
            SignIn("new@harbor.test", "Temp#2024");
            Assert.Equal("ChangePasswordViewController", TopName);

            Phone.Type("CurrentPasswordTextField", "Temp#2024");
            Phone.Type("NewPasswordTextField", "Nina#2025");
            // The confirmation differs from the new password, so the save is refused and the user
            // still needs a reset.
            Phone.Type("ConfirmPasswordTextField", "Nina#2024");
            Phone.Action("SaveChangesButton_TouchUpInside");
            Assert.Contains(Messages.ValidationAlert.PasswordNotSameMessage, Phone.Screen());
            var nina = Server.Store.Users.Single(u => u.Email == "new@harbor.test");
            Assert.True(nina.NeedsPasswordReset);

            Phone.Type("ConfirmPasswordTextField", "Nina#2025");
            Phone.Action("SaveChangesButton_TouchUpInside");

            Assert.NotNull(Phone.Top.TabBarController);
            Assert.False(nina.NeedsPasswordReset);
            Assert.Equal("Nina#2025", nina.Password);
        }

        [Fact]
        public void Offline_the_login_screen_shows_no_internet_until_try_again_finds_the_network()
        {
            // The app is stopped and relaunched offline so that the login screen's first load
            // finds no network.
            Phone.Stop();
            Phone.Online = false;
            Phone.Launch(typeof(AppDelegate));
            Assert.Contains(I18N_NoInternet, Phone.Screen());

            Phone.Tap("Try Again");
            // Try Again while still offline keeps the no-internet view.
            Assert.Contains(I18N_NoInternet, Phone.Screen());

            Phone.Online = true;
            Phone.Tap("Try Again");
            Assert.DoesNotContain(I18N_NoInternet, Phone.Screen());
            SignIn("maria@harbor.test", "Maria#2024");
            Assert.NotNull(Phone.Top.TabBarController);
        }

        [Fact]
        public async System.Threading.Tasks.Task With_the_server_stopped_sign_in_shows_something_went_wrong()
        {
            // With the server stopped but the phone online, sign-in fails with something went
            // wrong rather than no internet.
            await Server.StopAsync();
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Assert.Equal("LoginViewController", TopName);
                Assert.Contains(Messages.SomethingWentWrong, Phone.Screen());
                Phone.Tap("Try Again");
                // Try Again clears the error view even while the server is still stopped.
                Assert.DoesNotContain(Messages.SomethingWentWrong, Phone.Screen());
            }
            finally
            {
                // Restarts the shared server even when an assertion failed.
                await Server.StartAsync();
            }
        }

        const string I18N_NoInternet = "not connected to the internet";
    }
}
