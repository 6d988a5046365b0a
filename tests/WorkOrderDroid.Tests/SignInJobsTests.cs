/*
 * Drives the Android app through a simulated Device against a shared server fixture whose Store
 * holds the seeded users and the sent mail. Each test starts the launcher with Start, signs in
 * through SignIn and then checks Device.CurrentActivity, the screen text, dialogs and
 * SharedPreferences. Some tests change shared state: the device's Online flag, a seeded user, or
 * whether the server runs. Tests that stop the server restart it in finally, so the closing steps
 * and later tests can still reach it. Stopping the device and clearing AppSecurity.Token together
 * mimic a fresh process, so only persisted preferences carry a sign-in across.
 */
using System.Linq;
using System.Threading.Tasks;
using DroidDevice;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;
using Xunit;

namespace DroidTests
{
    /// <summary>
    /// The sign-in jobs, from the launcher: the start, signing in, the forgotten
    /// password, and the no-internet and error screens.
    /// </summary>
    public class SignInJobsTests : DroidTest
    {
        /// <summary>
        /// Hands the shared server fixture to DroidTest, which exposes it to the tests as Server.
        /// </summary>
        public SignInJobsTests(ServerFixture server) : base(server) { }

        /// <summary>new@harbor.test as seeded: a temporary password the server asks to reset.</summary>
        void NinaMustReset()
        {
            // Single throws unless exactly one seeded user has this email, so this check also
            // guards the seed data.
            var nina = Server.Store.Users.Single(u => u.Email == "new@harbor.test");
            // Changes the stored user in place, so the next sign-in with this temporary password
            // gets the reset demand. Call it before Start and SignIn.
            nina.Password = "Temp#2024";
            nina.NeedsPasswordReset = true;
        }

        [Fact]
        public void Start_opens_the_work_order_screen_only_after_a_sign_in_with_remember_me()
        {
            Start();
            SignIn("tom@harbor.test", "Tomtom#2024");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
            Device.Stop();
            // Clearing the in-memory token after Stop leaves Start with only what was persisted,
            // and without remember me that is not enough to skip the login screen.
            AppSecurity.Token = null;
            Start();
            Assert.IsType<LoginActivity>(Device.CurrentActivity);

            // With remember me the token is persisted, so the third Start opens the work order
            // screen and restores AppSecurity.Token from SharedPreferences.JwtToken.
            SignIn("tom@harbor.test", "Tomtom#2024", rememberMe: true);
            Device.Stop();
            AppSecurity.Token = null;
            Start();
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
            Assert.Equal(SharedPreferences.Instance.JwtToken, AppSecurity.Token);
        }

        [Fact]
        public void Sign_in_with_the_right_password_opens_the_work_order_screen()
        {
            Start();
            Assert.IsType<LoginActivity>(Device.CurrentActivity);
            SignIn("maria@harbor.test", "Maria#2024");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
            Assert.True(SharedPreferences.Instance.LoggedIn);
            // The NameId and Roles stored in preferences are the seeded account's id and role,
            // written as part of a successful sign-in.
            Assert.Equal("6f1c2a10-0000-4000-8000-000000000002", SharedPreferences.Instance.NameId);
            Assert.Equal("ClientAdmin", SharedPreferences.Instance.Roles);
        }

        /// <summary>
        /// Rows: a wrong password, a second account refused with the same generic message, and an
        /// empty email that gets its own message.
        /// </summary>
        [Theory]
        [InlineData("maria@harbor.test", "Wrong#2024", "Invalid email address or password.")]
        [InlineData("gone@harbor.test", "Gone#2024", "Invalid email address or password.")]
        [InlineData("", "Maria#2024", "Email address cannot be empty.")]
        public void Sign_in_refused_keeps_the_login_screen_with_the_reason(string email, string password, string message)
        {
            Start();
            SignIn(email, password);
            Assert.IsType<LoginActivity>(Device.CurrentActivity);
            Assert.Contains(message, Device.Screen());
            // The error dialog must be dismissed with Ok; after that no dialog remains and the
            // logged-in flag is still false.
            Device.AnswerDialog("Ok");
            Assert.Null(Device.Dialog);
            Assert.False(SharedPreferences.Instance.LoggedIn);
        }

        [Fact]
        public void A_user_who_must_reset_sets_a_new_password_and_goes_on_to_the_work_order_screen()
        {
            NinaMustReset();
            Start();
            SignIn("new@harbor.test", "Temp#2024");
            // The reset demand sends the sign-in to ChangePasswordActivity instead of the work
            // order screen.
            Assert.IsType<ChangePasswordActivity>(Device.CurrentActivity);
            Device.Type("editTextNewPassword", "Fresh#2024");
            Device.Type("editTextConfirmPassword", "Other#2024");
            Device.Tap("changePasswordButton");
            // A mismatched confirmation is refused with a dialog, and the app stays on the
            // change-password form.
            Assert.Contains("doesn't match", Device.Screen());
            Device.AnswerDialog("Ok");

            // Only the confirmation is retyped, because the new-password field keeps its earlier
            // value.
            Device.Type("editTextConfirmPassword", "Fresh#2024");
            Device.Tap("changePasswordButton");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
            var nina = Server.Store.Users.Single(u => u.Email == "new@harbor.test");
            Assert.Equal("Fresh#2024", nina.Password);
            Assert.False(nina.NeedsPasswordReset);
            // Back on the work order screen followed by Yes closes the app, so no activity
            // remains.
            Device.Back();
            Device.AnswerDialog("Yes");
            Assert.Null(Device.CurrentActivity);
        }

        [Fact]
        public void Setting_the_new_password_offline_opens_no_internet_whose_try_again_sets_it_once_back()
        {
            NinaMustReset();
            Start();
            SignIn("new@harbor.test", "Temp#2024");
            Device.Type("editTextNewPassword", "Fresh#2025");
            Device.Type("editTextConfirmPassword", "Fresh#2025");
            // Going offline only after the form is filled means the tap opens NoInternetActivity
            // instead of sending the change.
            Device.Online = false;
            Device.Tap("changePasswordButton");
            Assert.IsType<NoInternetActivity>(Device.CurrentActivity);
            Device.Tap("tryAgainButton");
            // While still offline, try again stays on NoInternetActivity.
            Assert.IsType<NoInternetActivity>(Device.CurrentActivity);

            Device.Online = true;
            // Once back online, the same button completes the pending change, moves on to the work
            // order screen and stores the new password.
            Device.Tap("tryAgainButton");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
            Assert.Equal("Fresh#2025", Server.Store.Users.Single(u => u.Email == "new@harbor.test").Password);
        }

        [Fact]
        public void Forgot_password_sends_the_reset_mail_and_shows_the_confirmation()
        {
            Start();
            Device.Tap("forgotPasswordButton");
            Assert.IsType<ForgotPasswordActivity>(Device.CurrentActivity);
            Device.Type("editTextEmailRecoveryScreen", "tom@harbor.test");
            Device.Tap("forgotPasswordSubmitButton");
            Assert.IsType<RecoveryConfirmationActivity>(Device.CurrentActivity);
            // Last takes the most recent mail, so any earlier entries in the outbox are ignored.
            var mail = Server.Store.Outbox.Last();
            Assert.Equal("tom@harbor.test", mail.To);
            // The mail body must carry a key= parameter for the reset.
            Assert.Contains("key=", mail.Body);
            Device.Tap("backToLoginButton");
            Assert.IsType<LoginActivity>(Device.CurrentActivity);
        }

        [Fact]
        public void Offline_sign_in_shows_no_internet_and_try_again_signs_in_once_back()
        {
            Start();
            Device.Online = false;
            SignIn("tom@harbor.test", "Tomtom#2024");
            // An offline sign-in shows the no-internet layout included in the login screen rather
            // than opening a new activity.
            Assert.True(Shown("NoInternetIncludedLayout"));
            Device.Tap("tryAgainButton");
            Assert.IsType<LoginActivity>(Device.CurrentActivity);

            Device.Online = true;
            Device.Tap("tryAgainButton");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
        }

        [Fact]
        public async Task Sign_in_while_the_server_is_stopped_shows_something_went_wrong()
        {
            Start();
            // Only the host application stops, while the device stays online, so the sign-in fails
            // as a server error, not as a lost connection.
            await Server.App.StopAsync();
            try
            {
                SignIn("tom@harbor.test", "Tomtom#2024");
                Assert.True(Shown("somethingWentWrongIncludedLayout"));
                Assert.IsType<LoginActivity>(Device.CurrentActivity);
            }
            finally
            {
                // Restarting in finally brings the server back even when an assertion above fails.
                await Server.StartAsync();
            }
            // Try again on the error view repeats the sign-in, which now reaches the work order
            // screen.
            Device.Tap("tryAgainButton");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
        }

        /// <summary>Try again while the server is still stopped keeps the error view, on sign-in and on the forgotten password, until the server answers.</summary>
        [Fact]
        public async Task Try_again_while_the_server_is_still_stopped_keeps_something_went_wrong()
        {
            Start();
            await Server.StopAsync();
            try
            {
                SignIn("tom@harbor.test", "Tomtom#2024");
                Device.Tap("tryAgainButton");
                Device.Tap("tryAgainButton");
                Assert.True(Shown("somethingWentWrongIncludedLayout"));

                // The forgotten-password flow, with the server still stopped, also lands on the
                // error view however often try again is tapped.
                Device.Tap("forgotPasswordButton");
                Device.Type("editTextEmailRecoveryScreen", "tom@harbor.test");
                Device.Tap("forgotPasswordSubmitButton");
                Device.Tap("tryAgainButton");
                Device.Tap("tryAgainButton");
                Assert.True(Shown("somethingWentWrongIncludedLayout"));
            }
            finally
            {
                await Server.StartAsync();
            }
            Device.Tap("tryAgainButton");
            Assert.IsType<RecoveryConfirmationActivity>(Device.CurrentActivity);
            // Single shows that the repeated taps while the server was stopped produced exactly
            // one mail once it answered.
            Assert.Equal("tom@harbor.test", Server.Store.Outbox.Single().To);
        }

        /// <summary>Try again on the no-internet view, once online with the server stopped, shows the error view, on sign-in and on the forgotten password.</summary>
        [Fact]
        public async Task Try_again_on_no_internet_while_the_server_is_stopped_shows_something_went_wrong()
        {
            Start();
            // While offline, both the sign-in and the forgotten-password submit land on the
            // no-internet view.
            Device.Online = false;
            SignIn("tom@harbor.test", "Tomtom#2024");
            Device.Tap("forgotPasswordButton");
            Device.Type("editTextEmailRecoveryScreen", "tom@harbor.test");
            Device.Tap("forgotPasswordSubmitButton");
            Assert.True(Shown("NoInternetIncludedLayout"));
            Device.Online = true;
            await Server.StopAsync();
            try
            {
                // With the network back but the server stopped, try again swaps the no-internet
                // view for the error view.
                Device.Tap("tryAgainButton");
                Assert.True(Shown("somethingWentWrongIncludedLayout"));
                Assert.False(Shown("NoInternetIncludedLayout"));

                // Back returns to the login screen, which still shows its own no-internet view
                // from the offline sign-in.
                Device.Back();
                Assert.True(Shown("NoInternetIncludedLayout"));
                Device.Tap("tryAgainButton");
                Assert.True(Shown("somethingWentWrongIncludedLayout"));
                Assert.False(Shown("NoInternetIncludedLayout"));
            }
            finally
            {
                await Server.StartAsync();
            }
            // After the restart, try again on the login screen's error view signs in.
            Device.Tap("tryAgainButton");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
        }

        [Fact]
        public void Back_on_the_work_order_screen_asks_before_leaving()
        {
            Start();
            SignIn("tom@harbor.test", "Tomtom#2024");
            Device.Back();
            // Back asks for confirmation first; Cancel keeps the work order screen, and Yes closes
            // the app.
            Assert.Contains("Are you sure you want to exit the application?", Device.Screen());
            Device.AnswerDialog("Cancel");
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
            Device.Back();
            Device.AnswerDialog("Yes");
            Assert.Null(Device.CurrentActivity);
        }
    }
}
