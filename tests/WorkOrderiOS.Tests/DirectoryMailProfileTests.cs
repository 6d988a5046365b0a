/*
 * Drives the signed-in app through the phone harness and checks both what the screens show and
 * what the server's in-memory store holds. Each test signs in and switches to the directory or
 * profile tab. It then acts through outlet and action names. Finally it asserts on the top
 * controller's name, outlet text, the store's vendors, users and outbox, or the URLs handed to the
 * phone. Tests that add vendors or change a seeded user undo it in a finally block, because the
 * store is shared through the server fixture. Tests that stop the server start it again.
 */
using System;
using System.IO;
using System.Linq;
using iOSDevice;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.Helpers;
using WorkOrder.iOS;
using Xunit;

namespace iOSTests
{
    /// <summary>
    /// The directory (list, search, vendor-type filter, paging, detail, call and e-mail handed to the
    /// phone), the report-issue and vendor e-mails, and the profile (view, avatar, edit, log out).
    /// </summary>
    public class DirectoryMailProfileTests : PhoneTest
    {
        public DirectoryMailProfileTests(ServerFixture server) : base(server) { }

        // Home's tabs: work orders, activity log, directory, notifications, profile.
        const int DirectoryTab = 2;
        const int ProfileTab = 4;

        /// <summary>
        /// The first page of vendors loads only once the directory tab is selected after sign-in,
        /// so every directory test starts here.
        /// </summary>
        static void OpenDirectory(string email, string password)
        {
            SignIn(email, password);
            Phone.SelectTab(DirectoryTab);
        }

        /// <summary>
        /// Tests match vendor names against these row texts by substring, not equality.
        /// </summary>
        static string[] Vendors => Phone.Rows("DirectoryTableView").ToArray();

        /// <summary>
        /// Reads the count the table reports for section 0 through Phone.Get, and converts it to
        /// int for the assertions.
        /// </summary>
        static int VendorCount => Phone.Get(() => (int)Phone.Outlet<UITableView>("DirectoryTableView").NumberOfRowsInSection(0));

        [Fact]
        public void The_directory_tab_lists_the_vendors_and_fetches_the_next_page_at_the_last_row()
        {
            // The 27 added vendors plus the 3 seeded ones make 30. That is more than the first
            // page of 25, so a second page of 5 must be fetched. The ids start at 900 so the
            // finally block can remove them by id.
            Server.Store.Vendors.AddRange(Enumerable.Range(0, 27).Select(i => new WorkOrderApi.Vendor
            {
                Id = 900 + i, Name = $"Zeta Services {i:00}", VendorTypeId = 3, Email = $"zeta{i:00}@zeta.test", CellPhone = $"556{i:0000}", CreatedOn = DateTime.UtcNow
            }));
            try
            {
                OpenDirectory("owner@harbor.test", "Owner#2024");
                Assert.Equal("DirectoryViewController", TopName);
                Assert.Equal(25, VendorCount);
                Assert.Contains("Acme Plumbing", Vendors[0]);

                // Scrolls to the last row at most four times and stops as soon as the count leaves
                // 25. This gives the next-page fetch time to land without looping forever. If no
                // fetch happens, the assertion below fails with 25.
                for (int i = 0; i < 4 && VendorCount == 25; i++)
                {
                    Phone.Scroll("DirectoryTableView");
                }
                Assert.Equal(30, VendorCount);
            }
            finally
            {
                // Runs even when an assertion failed, so later tests see the store without the
                // added vendors.
                Server.Store.Vendors.RemoveAll(vendor => vendor.Id >= 900);
            }
        }

        [Fact]
        public void Search_shows_the_matching_vendor_then_none()
        {
            OpenDirectory("owner@harbor.test", "Owner#2024");
            Phone.Type("SearchTextField", "bright");
            Phone.Action("SearchBtn_TouchedUp");
            Assert.Equal(1, VendorCount);
            Assert.Contains("Bright Electric", Vendors[0]);

            Phone.Type("SearchTextField", "no such vendor");
            Phone.Action("SearchBtn_TouchedUp");
            // An empty result also shows the no-vendors text rather than a blank table.
            Assert.Equal(0, VendorCount);
            Assert.Contains("No vendors found.", Phone.Screen());
        }

        [Fact]
        public void The_return_key_and_the_search_button_close_the_search_keyboard()
        {
            OpenDirectory("owner@harbor.test", "Owner#2024");
            Phone.Type("SearchTextField", "bright");
            Phone.Return("SearchTextField");
            // Return alone must end editing. The field is typed into again below, so it is editing
            // before the search button is checked the same way.
            Assert.False(Phone.Get(() => Phone.Outlet<UITextField>("SearchTextField").IsFirstResponder));

            Phone.Type("SearchTextField", "bright");
            Phone.Action("SearchBtn_TouchedUp");
            Assert.False(Phone.Get(() => Phone.Outlet<UITextField>("SearchTextField").IsFirstResponder));
            Assert.Equal(1, VendorCount);
        }

        [Fact]
        public void With_two_vendor_types_ticked_the_last_one_ticked_is_sent_and_reset_sends_every_type()
        {
            OpenDirectory("owner@harbor.test", "Owner#2024");
            Phone.Action("FilterButton_TouchUpInside");
            // Row 0 is "All", so the vendor types start at index 1: Plumbing is 1, Electrical 2
            // and Cleaning 3. These are the type ids asserted below.
            Assert.Equal(new[] { "All", "Plumbing", "Electrical", "Cleaning" }, Phone.Rows("FilterTypeTableView"));

            // With Plumbing and then Cleaning ticked, both rows show a tick. The filter model
            // still holds only 3, the id of the last one ticked, so one cleaning vendor is listed.
            Phone.TapRow("FilterTypeTableView", 1);
            Phone.TapRow("FilterTypeTableView", 3);
            Assert.EndsWith("(checked)", Phone.Rows("FilterTypeTableView")[1]);
            Phone.Action("ApplyFilterButton_TouchUpInside");
            Assert.Equal(3, FilterModel.DirectoryFilterModel.VendorTypeId);
            Assert.Equal(1, VendorCount);
            Assert.Contains("Clean Sweep", Vendors[0]);

            // Cleaning unticked: Plumbing, still ticked, is sent.
            Phone.Action("FilterButton_TouchUpInside");
            // Tapping Cleaning again unticks it. The model falls back to 1, the type still ticked.
            Phone.TapRow("FilterTypeTableView", 3);
            Phone.Action("ApplyFilterButton_TouchUpInside");
            Assert.Equal(1, FilterModel.DirectoryFilterModel.VendorTypeId);
            Assert.Contains("Acme Plumbing", Vendors.Single());

            Phone.Action("FilterButton_TouchUpInside");
            // Reset sets the type id to 0. This lists all 3 seeded vendors and clears every tick
            // in the list.
            Phone.Action("ResetButton_TouchUpInside");
            Assert.Equal(0, FilterModel.DirectoryFilterModel.VendorTypeId);
            Assert.Equal(3, VendorCount);
            Phone.Action("FilterButton_TouchUpInside");
            Assert.DoesNotContain(Phone.Rows("FilterTypeTableView"), row => row.EndsWith("(checked)"));
        }

        [Fact]
        public void A_vendor_row_opens_its_detail_with_its_facilities_and_its_notes()
        {
            OpenDirectory("owner@harbor.test", "Owner#2024");
            Phone.TapRow("DirectoryTableView", 0);
            Assert.Equal("DirectoryDetailPageViewController", TopName);
            Assert.Equal("Acme Plumbing", Phone.Outlet<UITextField>("NameTextField").Text);
            Assert.Equal("Plumbing", Phone.Outlet<UITextField>("TypeTextField").Text);
            Assert.Equal("5550200", Phone.Outlet<UITextField>("PhoneNumberTextField").Text);
            // The facilities text view joins the vendor's facility names with ", ".
            Assert.Equal("Northgate Storage, Riverside Storage", Phone.Outlet<UITextView>("facilityAssociatedTextView").Text);
            Assert.Equal("Liability", Phone.Outlet<UITextView>("insurancePolicyNameTextView").Text);

            Phone.Action("NotesButton_TouchUpInside");
            Assert.Equal("WorkOrderNotesViewController", TopName);
            Assert.Contains("Prefers calls before 10am.", Phone.Rows("NotesTableView").Single());
        }

        [Fact]
        public void A_vendor_deleted_after_the_list_was_shown_opens_a_detail_that_says_something_went_wrong()
        {
            // The assertion below relies on this name landing in row 0. The vendor is then removed
            // from the store after the list has shown it, so the detail fetch finds nothing.
            Server.Store.Vendors.Add(new WorkOrderApi.Vendor { Id = 990, Name = "Aaron Roofing", VendorTypeId = 1, CreatedOn = DateTime.UtcNow });
            try
            {
                OpenDirectory("owner@harbor.test", "Owner#2024");
                Assert.Contains("Aaron Roofing", Vendors[0]);
                Server.Store.Vendors.RemoveAll(vendor => vendor.Id == 990);

                Phone.TapRow("DirectoryTableView", 0);
                Assert.Equal("DirectoryDetailPageViewController", TopName);
                Assert.Contains(Messages.SomethingWentWrong, Phone.Screen());
            }
            finally
            {
                // Removes the vendor again in case an assertion fired before the removal above.
                Server.Store.Vendors.RemoveAll(vendor => vendor.Id == 990);
            }
        }

        [Fact]
        public void A_vendor_rows_call_and_email_buttons_hand_the_number_and_address_to_the_phone()
        {
            OpenDirectory("owner@harbor.test", "Owner#2024");
            Phone.Rows("DirectoryTableView");
            Phone.Action("CallBtn_TouchedUp");
            Phone.Action("EmailBtn_TouchedUp");
            // The phone records opened URLs in order, so the tel: URL from the call button must
            // come before the mailto: URL from the e-mail button.
            Assert.Equal(new[] { "tel:5550201", "mailto:info@acme-plumbing.test" }, Phone.OpenedUrls);
        }

        [Fact]
        public void An_issue_is_reported_from_a_work_orders_detail_to_the_two_recipients_picked_and_to_no_one_else()
        {
            SignIn("owner@harbor.test", "Owner#2024");
            Phone.Action("AllWorkOrder_TouchedUp");
            // The row is found by its title, not by a fixed index, so the test does not depend on
            // the list's order.
            Phone.TapRow("WorkOrderTableView", Phone.Rows("WorkOrderTableView").FindIndex(row => row.Contains("Leaking roof in A-101")));
            Phone.Action("SendEmailBtn_TouchedUp");
            Assert.Equal("SendEmailViewController", TopName);
            Assert.Equal("Leaking roof in A-101", Phone.Outlet<UILabel>("WorkOrderTitle").Text);

            // Tapping the recipient label opens the list of 3 users. The two recipients are found
            // by address, not by position.
            Phone.Tap("EmailLabel");
            var users = Phone.Rows("optionsTableView");
            Assert.Equal(3, users.Count);
            int maria = users.FindIndex(row => row.Contains("maria@harbor.test"));
            int tom = users.FindIndex(row => row.Contains("tom@harbor.test"));
            Phone.TapRow("optionsTableView", maria);
            Phone.TapRow("optionsTableView", tom);
            Assert.Equal(2, Phone.Rows("optionsTableView").Count(row => row.EndsWith("(checked)")));
            Phone.Action("CloseButton_TouchUpInside");

            Phone.Type("SubjectTextField", "Water on the floor");
            Phone.Type("DescriptionTextField", "Please look at it today.");
            // The outbox count before sending marks where this test's mails start, so mails sent
            // by earlier tests are skipped.
            int sent = Server.Store.Outbox.Count;
            Phone.Action("SendEmailBtn_TouchedUp");

            var mails = Server.Store.Outbox.Skip(sent).ToList();
            // One mail is sent per picked recipient. The addresses are sorted before comparing, so
            // send order does not matter and no third address may appear.
            Assert.Equal(new[] { "maria@harbor.test", "tom@harbor.test" }, mails.Select(mail => mail.To).OrderBy(to => to));
            Assert.All(mails, mail => Assert.Equal("Water on the floor", mail.Subject));
            Assert.Contains("Please look at it today.", mails[0].Body);
            // After sending, the mail screen closes back to the work order's detail.
            Assert.Equal("WorkOrderDetailViewController", TopName);
        }

        [Fact]
        public void An_email_to_a_vendor_goes_to_its_address_from_the_signed_in_user()
        {
            OpenDirectory("maria@harbor.test", "Maria#2024");
            // Presents the vendor mail controller from the top screen inside Phone.Run. For a
            // vendor, the title label shows the recipient address instead of a work order title.
            Phone.Run(() => Phone.Top.PresentViewController(CommonMethods.MailController("info@acme-plumbing.test"), true, null));
            Assert.Equal("info@acme-plumbing.test", Phone.Outlet<UILabel>("WorkOrderTitle").Text);

            Phone.Type("SubjectTextField", "Quote");
            Phone.Type("DescriptionTextField", "Can you send a quote for A-101?");
            Phone.Action("SendEmailBtn_TouchedUp");

            var mail = Server.Store.Outbox.Last();
            Assert.Equal("info@acme-plumbing.test", mail.To);
            Assert.Equal("Quote", mail.Subject);
            // The sender is matched by substring against the signed-in user's address.
            Assert.Contains("maria@harbor.test", mail.From);
            // Sending dismisses the mail screen back to the directory it was presented from.
            Assert.Equal("DirectoryViewController", TopName);
        }

        [Fact]
        public void The_profile_tab_shows_the_user_and_a_picked_image_becomes_the_avatar()
        {
            var owner = Server.Store.Users.Single(user => user.Email == "owner@harbor.test");
            // Puts the test image in the phone's data folder so that the gallery pick below can
            // return it.
            var image = Path.Combine(Phone.DataFolder, "avatar.png");
            File.WriteAllBytes(image, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg=="));
            SignIn("owner@harbor.test", "Owner#2024");
            Phone.SelectTab(ProfileTab);
            Assert.Equal("ProfileViewController", TopName);
            Assert.Equal("Olivia Owens", Phone.Outlet<UITextField>("NameLabel").Text);
            Assert.Equal("owner@harbor.test", Phone.Outlet<UITextField>("EmailLabel").Text);
            Assert.Equal("Eastern Standard Time", Phone.Outlet<UITextField>("timeZoneTextField").Text);

            try
            {
                Phone.Action("EditProfileImageBtnClick");
                Phone.Action("GalleryButton_TouchedUp");
                Phone.PickImage(image);
                // Picking alone stores nothing; the user's image is set only after Done is tapped.
                Assert.Null(owner.ProfileImage);
                Phone.Tap("Done");

                Assert.NotNull(owner.ProfileImage);
                Assert.False(Phone.Outlet<UIImageView>("MyprfileImage").Hidden);
                Assert.Contains(owner.ProfileImage, Phone.Screen());
            }
            finally
            {
                // Clears the avatar so later tests see the user without one.
                owner.ProfileImage = null;
            }
        }

        [Fact]
        public void A_profile_edit_is_saved_and_shown_after_reopening_the_tab()
        {
            var tom = Server.Store.Users.Single(user => user.Email == "tom@harbor.test");
            // The originals are kept so the finally block can put the seeded user back. The
            // password is set to a known value before signing in.
            var (firstName, lastName, timeZone) = (tom.FirstName, tom.LastName, tom.TimeZone);
            tom.Password = "Tomtom#2024";
            try
            {
                SignIn("tom@harbor.test", "Tomtom#2024");
                Phone.SelectTab(ProfileTab);
                Phone.Action("EditProfileBtn_TouchedUp");
                Assert.Equal("ProfileEditViewController", TopName);
                Assert.Equal("Tom Baker", Phone.Outlet<UITextField>("NameTextField").Text);

                // The full name is expected to be stored as first name "Thomas" and last name
                // "Baker-Lee".
                Phone.Type("NameTextField", "Thomas Baker-Lee");
                // Picker row 2 is Central European Standard Time, whose offset +01:00 the
                // preferences hold after saving.
                Phone.Pick("timezoneTextField", 2);
                // Switches e-mail notifications off, which the profile later shows as "In-app".
                Phone.Action("SendEmailNotificationButton_TouchUpInside");
                Phone.Action("SaveBtn_TouchedUp");

                Assert.Equal("ProfileViewController", TopName);
                Assert.Equal(("Thomas", "Baker-Lee", "Central European Standard Time"), (tom.FirstName, tom.LastName, tom.TimeZone));
                Assert.False(tom.SendEmailNotification);
                Assert.Equal("+01:00", AppDelegate.SharedPreferences.TimeZoneOffSet);

                // Leaving the tab and returning shows that the saved values are reloaded, not just
                // left on screen.
                Phone.SelectTab(DirectoryTab);
                Phone.SelectTab(ProfileTab);
                Assert.Equal("Thomas Baker-Lee", Phone.Outlet<UITextField>("NameLabel").Text);
                Assert.Equal("Central European Standard Time", Phone.Outlet<UITextField>("timeZoneTextField").Text);
                Assert.Equal("In-app", Phone.Outlet<UITextField>("notificationPrefrenceTextField").Text);
            }
            finally
            {
                (tom.FirstName, tom.LastName, tom.TimeZone, tom.SendEmailNotification) = (firstName, lastName, timeZone, true);
            }
        }

        [Fact]
        public void A_time_zone_must_be_picked_before_the_profile_is_saved()
        {
            var maria = Server.Store.Users.Single(user => user.Email == "maria@harbor.test");
            SignIn("maria@harbor.test", "Maria#2024");
            Phone.SelectTab(ProfileTab);
            Phone.Action("EditProfileBtn_TouchedUp");
            Phone.Type("NameTextField", "Mia Lopez");
            // Only the name is changed and no time zone is picked. Saving therefore stays on the
            // edit screen, shows the time-zone error and leaves the stored user unchanged.
            Phone.Action("SaveBtn_TouchedUp");

            Assert.Equal("ProfileEditViewController", TopName);
            Assert.False(Phone.Outlet<UILabel>("preferredTimezoneErrorLabel").Hidden);
            Assert.Equal(("Maria", "India Standard Time"), (maria.FirstName, maria.TimeZone));
        }

        [Fact]
        public void A_profile_whose_time_zone_the_list_lacks_opens_the_edit_and_saves_the_time_zone_picked()
        {
            var maria = Server.Store.Users.Single(user => user.Email == "maria@harbor.test");
            // A time zone missing from the list leaves the edit field empty rather than failing.
            // Picking row 1 then stores Eastern Standard Time.
            maria.TimeZone = "Atlantis Standard Time";
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.SelectTab(ProfileTab);
                Phone.Action("EditProfileBtn_TouchedUp");
                Assert.Equal("ProfileEditViewController", TopName);
                Assert.True(string.IsNullOrEmpty(Phone.Outlet<UITextField>("timezoneTextField").Text));

                Phone.Pick("timezoneTextField", 1);
                Phone.Action("SaveBtn_TouchedUp");
                Assert.Equal("ProfileViewController", TopName);
                Assert.Equal("Eastern Standard Time", maria.TimeZone);
            }
            finally
            {
                // Restores the seeded time zone that other tests assert on.
                maria.TimeZone = "India Standard Time";
            }
        }

        /// <summary>
        /// Signs Maria in and opens the profile edit offline, which shows no internet.
        /// </summary>
        static void OpenProfileEditOffline()
        {
            SignIn("maria@harbor.test", "Maria#2024");
            Phone.SelectTab(ProfileTab);
            // The network is cut only after the profile tab has loaded, so the edit screen is the
            // first to find no network.
            Phone.Online = false;
            Phone.Action("EditProfileBtn_TouchedUp");

            Assert.Equal("ProfileEditViewController", TopName);
            Assert.Contains(NoInternetText, Phone.Screen());
        }

        [Fact]
        public void Try_again_online_brings_back_the_profile_edit_form_which_saves()
        {
            var maria = Server.Store.Users.Single(user => user.Email == "maria@harbor.test");
            OpenProfileEditOffline();
            Phone.Online = true;
            // Once online, Try Again reloads the form. The no-internet text goes and the scroll
            // view holding the fields is shown.
            Phone.Tap("Try Again");

            Assert.DoesNotContain(NoInternetText, Phone.Screen());
            Assert.False(Phone.Outlet<UIScrollView>("ScrollView").Hidden);
            Assert.Equal("Maria Lopez", Phone.Outlet<UITextField>("NameTextField").Text);
            try
            {
                Phone.Type("NameTextField", "Mia Lopez");
                Phone.Action("SaveBtn_TouchedUp");
                Assert.Equal("ProfileViewController", TopName);
                Assert.Equal("Mia", maria.FirstName);
            }
            finally
            {
                maria.FirstName = "Maria";
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task After_the_error_view_a_lost_connection_shows_no_internet_on_the_profile_edit()
        {
            OpenProfileEditOffline();
            // With the server stopped but the phone online, Try Again reaches the network and
            // fails, so the screen shows something went wrong instead of no internet.
            await Server.StopAsync();
            try
            {
                Phone.Online = true;
                Phone.Tap("Try Again");
                Assert.Contains(Messages.SomethingWentWrong, Phone.Screen());

                // Going offline again must replace the error view with no internet rather than
                // show both messages.
                Phone.Online = false;
                Phone.Tap("Try Again");
                Assert.Contains(NoInternetText, Phone.Screen());
                Assert.DoesNotContain(Messages.SomethingWentWrong, Phone.Screen());
            }
            finally
            {
                // Restarts the shared server even when an assertion failed.
                await Server.StartAsync();
            }
            Phone.Online = true;
            // With the server and the network both back, Try Again loads the form with the stored
            // name.
            Phone.Tap("Try Again");
            Assert.Equal("Maria Lopez", Phone.Outlet<UITextField>("NameTextField").Text);
        }

        /// <summary>
        /// Matched against the screen text by substring.
        /// </summary>
        const string NoInternetText = "not connected to the internet";

        [Fact]
        public void Log_out_forgets_the_user_and_goes_back_to_the_login_screen()
        {
            SignIn("maria@harbor.test", "Maria#2024");
            Phone.SelectTab(ProfileTab);
            Phone.Action("LogoutBtn_TouchedUp");

            Assert.Equal("LoginViewController", TopName);
            // Besides showing login, the app tears down the tab bar and clears the token from
            // memory and from the stored preferences, along with the user id.
            Assert.Null(Phone.Top.TabBarController);
            Assert.Null(AppSecurity.Token);
            Assert.Null(AppDelegate.SharedPreferences.JwtToken);
            Assert.Null(AppDelegate.SharedPreferences.NameId);
        }
    }
}
