/*
 * Android UI tests for the screens after sign-in. They run against a server whose in-memory
 * Server.Store is shared by every test, so each test seeds rows, signs in through SignInAs, drives
 * the screen through Device and asserts on both the views and the store objects the app changes in
 * place. Seeded work orders, vendors and notifications are recorded in the three lists and removed
 * again in Dispose. Rows added and not recorded there are removed by the test itself in a finally
 * block. Most tests seed before signing in, so the first page the app loads already holds the new
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Views;
using Android.Widget;
using DroidDevice;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Fragments;
using WorkOrder.Droid.Helpers;
using Xunit;
using Server = WorkOrderApi;

namespace DroidTests
{
    /// <summary>
    /// The jobs on the work-order screen after signing in: the work-order
    /// tab's two pages, its search and filters, the badge, the notifications, the directory, the
    /// activity log, the menu, and the tabs' no-internet and error views.
    /// </summary>
    public class WorkOrderTabsJobsTests : DroidTest, IDisposable
    {
        /// <summary>
        /// Ids of the three seeded users the tests sign in as; seeded rows use them for
        /// AssignedToId and CreatedById, and counts filter the store by them.
        /// </summary>
        const string Owner = "6f1c2a10-0000-4000-8000-000000000001";
        const string Maria = "6f1c2a10-0000-4000-8000-000000000002";
        const string Tom = "6f1c2a10-0000-4000-8000-000000000003";

        /// <summary>
        /// Server.Store outlives this instance, so every row a test adds goes in one of these lists
        /// and Dispose removes exactly those, by reference.
        /// </summary>
        readonly List<Server.WorkOrder> addedWorkOrders = new List<Server.WorkOrder>();
        readonly List<Server.Vendor> addedVendors = new List<Server.Vendor>();
        readonly List<Server.Notification> addedNotifications = new List<Server.Notification>();

        /// <summary>
        /// A new start of the app is a new process on a phone: the app's static events hold no
        /// handler of an earlier run's screens (those would answer this run's events).
        /// </summary>
        public WorkOrderTabsJobsTests(ServerFixture server) : base(server)
        {
            // Walks every type of the app's assembly. A field-like static event keeps its handlers
            // in a static field of delegate type, so nulling all such fields, public or not, drops
            // every handler left by an earlier test's screens.
            foreach (var type in typeof(WorkOrderActivity).Assembly.GetTypes())
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(field => typeof(Delegate).IsAssignableFrom(field.FieldType)))
                {
                    field.SetValue(null, null);
                }
            }
        }

        /// <summary>Work orders in the server's store, newest last, so each comes first in the lists.</summary>
        void AddWorkOrders(int count, string title, string assignee = Tom, int facility = 1, int? unit = 1, int? category = 1, int priority = 2, string creator = Maria)
        {
            // Titles get a suffix from 1 to count, and CreatedOn is now plus i seconds, so the
            // last one is the newest. For example, count 2 with "Compressor noise" gives
            // "Compressor noise 1" at +1s and "Compressor noise 2" at +2s, and the search test
            // expects "2" listed first.
            for (int i = 1; i <= count; i++)
            {
                var w = new Server.WorkOrder
                {
                    Id = Server.Store.NextId(), Title = $"{title} {i}", Description = "Added by the test", FacilityId = facility, UnitId = unit,
                    CategoryId = category, WorkOrderPriority = priority, AssignedToId = assignee, CreatedById = creator, CreatedOn = DateTime.UtcNow.AddSeconds(i)
                };
                // The row goes both into the shared store and into the cleanup list.
                Server.Store.WorkOrders.Add(w);
                addedWorkOrders.Add(w);
            }
        }

        Server.Notification Notify(string user, string type, string entityId, string content)
        {
            // CreatedOn is a minute after now; tests look rows up by Content, not by position.
            var n = new Server.Notification { Id = Server.Store.NextId(), UserId = user, NotificationType = type, EntityId = entityId, Content = content, CreatedOn = DateTime.UtcNow.AddMinutes(1) };
            Server.Store.Notifications.Add(n);
            addedNotifications.Add(n);
            // Returns the store's own object, so the test can later check the IsRead and IsRemoved
            // flags that the server sets on it.
            return n;
        }

        /// <summary>
        /// Because the class lists IDisposable again, the interface maps to this hiding method, so
        /// xUnit calls it and it calls the base first. List.Remove returns false for a row already
        /// gone, so cleanup never fails on it.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            addedWorkOrders.ForEach(w => Server.Store.WorkOrders.Remove(w));
            addedVendors.ForEach(v => Server.Store.Vendors.Remove(v));
            addedNotifications.ForEach(n => Server.Store.Notifications.Remove(n));
        }

        static void SignInAs(string email, string password)
        {
            Start();
            SignIn(email, password);
            // Stops at the sign-in, with a clear failure, when the credentials don't reach the
            // work-order screen, instead of a later Find failing.
            Assert.IsType<WorkOrderActivity>(Device.CurrentActivity);
        }

        /// <summary>
        /// The number of row views the list holds; the paging tests compare it with counts from the
        /// store.
        /// </summary>
        static int RowCount(string listId) => Device.Find<ListView>(listId).ChildCount;

        /// <summary>
        /// One text per row, in row order, read from the view with that id inside each row of the
        /// list.
        /// </summary>
        static List<string> Texts(string id, string listId) =>
            Enumerable.Range(0, RowCount(listId)).Select(row => Device.Find<TextView>(id, listId, row).Text).ToList();

        /// <summary>
        /// Compared with the unread count as a string, so "0" and an empty badge differ.
        /// </summary>
        static string Badge => Device.Find<TextView>("workorderNotificationBadge").Text;

        /// <summary>In the open filter dialog: opens the group of that title, then taps its children of those names.</summary>
        static void PickFilters(string group, params string[] children)
        {
            // Tapping the group header expands it so its children become rows. RowOf runs again
            // before each tap because expanding shifts the row positions.
            Device.TapRow("List", RowOf(group));
            foreach (string child in children)
            {
                Device.TapRow("List", RowOf(child));
            }
        }

        static int RowOf(string text)
        {
            var list = Device.Find<ExpandableListView>("List");
            // The first row whose header or item label equals the text exactly wins. A header
            // comes before its own children, so a child sharing its group's title can't be reached
            // this way.
            for (int row = 0; row < list.ChildCount; row++)
            {
                var label = list.GetChildAt(row).FindViewById<TextView>(WorkOrder.Droid.Resource.Id.lblListHeader) ?? list.GetChildAt(row).FindViewById<TextView>(WorkOrder.Droid.Resource.Id.lblListItem);
                if (label?.Text == text)
                {
                    return row;
                }
            }
            // The message carries a dump of the screen, so a missing filter shows what the dialog
            // held.
            throw new Xunit.Sdk.XunitException("No filter row " + text + " in\n" + Device.Screen());
        }

        [Fact]
        public void Work_order_tab_shows_both_pages_25_a_page_opens_a_row_and_adds_a_work_order()
        {
            // 30 more rows for Tom guarantee a second page beyond the 25 shown first.
            AddWorkOrders(30, "Pump check");
            SignInAs("tom@harbor.test", "Tomtom#2024");
            // Counted after sign-in from the store, skipping deleted rows: the whole of each list
            // once every page has loaded.
            int mine = Server.Store.WorkOrders.Count(w => !w.Deleted && w.AssignedToId == Tom);
            int all = Server.Store.WorkOrders.Count(w => !w.Deleted);

            // Only the first page before any scroll; the scroll must load the rest.
            Assert.Equal(25, RowCount("assignedToMeListView"));
            Device.Scroll("assignedToMeListView");
            Assert.Equal(mine, RowCount("assignedToMeListView"));

            // Tab 1 is the all-work-orders page; the assigned page is then hidden.
            Device.TapRow("tabLayout_workOrder", 1);
            Assert.False(Shown("assignedToMeListView"));
            Assert.Equal(25, RowCount("allWorkOrderListView"));
            Device.Scroll("allWorkOrderListView");
            Assert.Equal(all, RowCount("allWorkOrderListView"));
            // Distinct ids equal to the row count mean no row came twice across the two pages.
            Assert.Equal(all, Texts("textViewId", "allWorkOrderListView").Distinct().Count());

            string id = Device.Find<TextView>("textViewId", "allWorkOrderListView", 0).Text;
            Device.TapRow("allWorkOrderListView", 0);
            Assert.IsType<WorkOrderDescriptionActivity>(Device.CurrentActivity);
            // The tapped row's id text is the extra the description screen opens with.
            Assert.Equal(id, Device.CurrentActivity.Intent.GetStringExtra("localWorkOrderId"));
            Device.Back();

            Device.Tap("button_addWorkOrder");
            Assert.IsType<AddWorkOrderActivity>(Device.CurrentActivity);
        }

        [Fact]
        public void Paging_stops_at_the_last_page()
        {
            // 26 rows make a full first page plus at least one more.
            AddWorkOrders(26, "Gutter clean");
            SignInAs("tom@harbor.test", "Tomtom#2024");
            int mine = Server.Store.WorkOrders.Count(w => !w.Deleted && w.AssignedToId == Tom);
            Device.Scroll("assignedToMeListView");
            Assert.Equal(mine, RowCount("assignedToMeListView"));

            // One more on the server: a page asked for past the last one would bring back a row
            // already shown.
            AddWorkOrders(1, "Late arrival");
            // Two scrolls past the end: the count must stay at what was there before the late row.
            Device.Scroll("assignedToMeListView");
            Device.Scroll("assignedToMeListView");
            Assert.Equal(mine, RowCount("assignedToMeListView"));
            // No duplicated ids, so no page was fetched again.
            Assert.Equal(mine, Texts("textViewWorkOrderId", "assignedToMeListView").Distinct().Count());
        }

        [Fact]
        public void Search_finds_the_matching_work_orders_then_none_and_closing_it_lists_all_again()
        {
            AddWorkOrders(2, "Compressor noise");
            SignInAs("tom@harbor.test", "Tomtom#2024");
            // The unfiltered count, to compare with once the search closes.
            int mine = RowCount("assignedToMeListView");

            Device.TapMenu("action_search");
            Device.Search("compressor");
            // Matching ignores case ("compressor" finds "Compressor"), and the newer row comes
            // first.
            Assert.Equal(new[] { "Compressor noise 2", "Compressor noise 1" }, Texts("textViewWorkOrderTitle", "assignedToMeListView"));
            // The same search also holds on the all page.
            Device.TapRow("tabLayout_workOrder", 1);
            Assert.Equal(new[] { "Compressor noise 2", "Compressor noise 1" }, Texts("textViewTitle", "allWorkOrderListView"));

            Device.Search("nothing matches this");
            // With no match the list itself is hidden and the empty view shows.
            Assert.True(Shown("textViewNoRecordsFound"));
            Assert.False(Shown("assignedToMeListView"));

            // A null query closes the search and brings back the full list.
            Device.Search(null);
            Assert.Equal(mine, RowCount("assignedToMeListView"));
        }

        [Fact]
        public void Filters_of_each_kind_combined_then_reset_and_cleared()
        {
            // Two Owner rows in unit 2 of facility 1 that differ in category, priority and
            // creator, so each filter below keeps a known subset.
            AddWorkOrders(1, "Reminder call", assignee: Owner, unit: 2, category: 3, priority: 3, creator: Tom);
            AddWorkOrders(1, "Shelf repair", assignee: Owner, unit: 2, category: 1, priority: 1, creator: Maria);
            SignInAs("maria@harbor.test", "Maria#2024");
            Device.TapRow("tabLayout_workOrder", 1);
            // Maria's full all-page count, checked after reset and after clear.
            int all = RowCount("allWorkOrderListView");

            Device.TapMenu("action_filter");
            PickFilters("Status", "Closed");
            Device.Tap("button_apply");
            Device.TapRow("tabLayout_workOrder", 1);
            // The status text is read from the view named textViewPriority.
            Assert.All(Texts("textViewPriority", "allWorkOrderListView"), status => Assert.Equal("Closed", status));
            // The expected count is the store's non-deleted facility-1 rows with WorkOrderStatus
            // 4.
            Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.FacilityId == 1 && w.WorkOrderStatus == 4), RowCount("allWorkOrderListView"));

            // Priority and category together: only the work order that has both.
            Device.TapMenu("action_filter");
            // The dialog reopens with Closed already chosen, so this tap unchooses it; Reminder
            // call 1, whose status the test never set, would not match otherwise.
            PickFilters("Status", "Closed");
            PickFilters("Priority", "High");
            // Priority 3 shows as High and category 3 as Reminder; only Reminder call 1 has both.
            PickFilters("Category", "Reminder");
            Device.Tap("button_apply");
            Device.TapRow("tabLayout_workOrder", 1);
            Assert.Equal(new[] { "Reminder call 1" }, Texts("textViewTitle", "allWorkOrderListView"));

            Device.TapMenu("action_filter");
            // Reset clears every chosen filter, and the full count returns.
            Device.Tap("button_reset");
            Device.TapRow("tabLayout_workOrder", 1);
            Assert.Equal(all, RowCount("allWorkOrderListView"));

            // A facility, then a unit of it (the units come once the facility is chosen), then an
            // assignee and a creator.
            Device.TapMenu("action_filter");
            PickFilters("Facility", "Northgate Storage");
            PickFilters("Unit", "A-102");
            Device.Tap("button_apply");
            Device.TapRow("tabLayout_workOrder", 1);
            // Both seeded rows are in that unit. They are sorted by title because the assertion
            // doesn't rely on list order.
            Assert.Equal(new[] { "Reminder call 1", "Shelf repair 1" }, Texts("textViewTitle", "allWorkOrderListView").OrderBy(t => t));

            // The dialog opens with the applied filters chosen; the assignee and creator add to them.
            Device.TapMenu("action_filter");
            PickFilters("Assignee", "Olivia Owens");
            // Shelf repair was created by Maria, so the creator filter leaves only Reminder call
            // 1.
            PickFilters("Created By", "Tom Baker");
            Device.Tap("button_apply");
            Device.TapRow("tabLayout_workOrder", 1);
            Assert.Equal(new[] { "Reminder call 1" }, Texts("textViewTitle", "allWorkOrderListView"));

            // The menu item clears the filters without opening the dialog.
            Device.TapMenu("action_fliter_clear");
            Device.TapRow("tabLayout_workOrder", 1);
            Assert.Equal(all, RowCount("allWorkOrderListView"));
        }

        [Fact]
        public void A_facility_change_drops_the_units_chosen_so_the_filter_sends_the_new_facility_alone()
        {
            // One row in unit 2 of facility 1, which a unit filter left in place would keep.
            AddWorkOrders(1, "Shelf repair", assignee: Owner, unit: 2);
            SignInAs("owner@harbor.test", "Owner#2024");

            Device.TapMenu("action_filter");
            PickFilters("Facility", "Northgate Storage");
            PickFilters("Unit", "A-102");
            // Northgate is tapped again, unchoosing it, and Riverside is chosen; only facility 2
            // rows may then come back.
            PickFilters("Facility", "Northgate Storage", "Riverside Storage");
            Device.Tap("button_apply");
            Device.TapRow("tabLayout_workOrder", 1);

            // Expected titles from the store's facility 2 rows, ordered as the list's are.
            var riverside = Server.Store.WorkOrders.Where(w => !w.Deleted && w.FacilityId == 2).Select(w => w.Title);
            Assert.Equal(riverside.OrderBy(t => t), Texts("textViewTitle", "allWorkOrderListView").OrderBy(t => t));
        }

        [Fact]
        public void Notifications_open_mark_read_and_delete_and_the_badge_follows()
        {
            // One notification about work order 1 and one about vendor 2; the unread count below
            // also takes in the store's other unread ones for Tom.
            var read = Notify(Tom, "WoStatusUpdated", "1", "Leaking roof was started.");
            var vendor = Notify(Tom, "VendorUpdated", "2", "Bright Electric was updated.");
            SignInAs("tom@harbor.test", "Tomtom#2024");
            int unread = Server.Store.Notifications.Count(n => n.UserId == Tom && !n.IsRead && !n.IsRemoved);
            Assert.Equal(unread.ToString(), Badge);

            Device.Tap("linearLayout_notification");
            Assert.Contains("Leaking roof was started.", Texts("txtNotificationTitle", "listViewNotifications"));
            // Rows are found by content, since the order of the notifications isn't assumed.
            int row = Texts("txtNotificationTitle", "listViewNotifications").IndexOf("Leaking roof was started.");
            Device.TapRow("listViewNotifications", row);
            Assert.IsType<WorkOrderDescriptionActivity>(Device.CurrentActivity);
            Assert.Equal("1", Device.CurrentActivity.Intent.GetStringExtra("localWorkOrderId"));
            Device.Back();
            // Opening a notification marks the store's object read, and the badge drops by one.
            Assert.True(read.IsRead);
            Assert.Equal((unread - 1).ToString(), Badge);

            row = Texts("txtNotificationTitle", "listViewNotifications").IndexOf("Bright Electric was updated.");
            Device.TapRow("listViewNotifications", row);
            Assert.True(Device.CurrentActivity is DirectoryDetailActivity, Device.Screen());
            // The vendor id travels as an int extra, not a string; Assert.Equal compares the boxed
            // values.
            Assert.Equal(2, Device.CurrentActivity.Intent.Extras.Get("DirectoryIdKey"));
            Device.Back();
            // Opening the vendor notification counts as reading it too.
            Assert.Equal((unread - 2).ToString(), Badge);

            // Needs a third unread notification for Tom already in the store; First throws if
            // there is none.
            var other = Server.Store.Notifications.First(n => n.UserId == Tom && !n.IsRead && !n.IsRemoved);
            row = Texts("txtNotificationTitle", "listViewNotifications").IndexOf(other.Content);
            // Each row's three-dot button opens that row's menu of mark-read and delete.
            Device.Tap("imgNotificationthreeDot", "listViewNotifications", row);
            Device.Tap("btnMarkAsRead");
            Assert.True(other.IsRead);
            Assert.Equal((unread - 3).ToString(), Badge);

            int count = RowCount("listViewNotifications");
            // The store row whose content matches list row 0; Single throws if two rows share that
            // text.
            var first = Server.Store.Notifications.Single(n => n.UserId == Tom && !n.IsRemoved && n.Content == Device.Find<TextView>("txtNotificationTitle", "listViewNotifications", 0).Text);
            Device.Tap("imgNotificationthreeDot", "listViewNotifications", 0);
            Device.Tap("btnDeleteNotication");
            // Deleting asks for confirmation first.
            Device.AnswerDialog("Delete");
            Assert.True(first.IsRemoved);
            Assert.Equal(count - 1, RowCount("listViewNotifications"));
            // The badge is recounted from the store, because the deleted row may have been read or
            // unread.
            Assert.Equal(Server.Store.Notifications.Count(n => n.UserId == Tom && !n.IsRead && !n.IsRemoved).ToString(), Badge);
        }

        [Fact]
        public void Directory_lists_searches_filters_by_type_pages_and_opens_a_vendor()
        {
            for (int i = 1; i <= 26; i++)
            {
                // 26 vendors of type 3 push the directory past one page. The names start with
                // "Zeta" and the phones are 555 plus four digits, e.g. i = 7 gives "Zeta Vendor
                // 07" and "5550007".
                var v = new Server.Vendor { Id = Server.Store.NextId(), Name = $"Zeta Vendor {i:00}", VendorTypeId = 3, Phone = $"555{i:0000}", CreatedOn = DateTime.UtcNow };
                Server.Store.Vendors.Add(v);
                addedVendors.Add(v);
            }
            SignInAs("owner@harbor.test", "Owner#2024");
            Device.Tap("linearLayout_directory");
            Assert.Equal(25, RowCount("DirectoryList"));
            // Row 0 is the seeded Acme Plumbing, with its name, type and phone in the three views.
            Assert.Equal(new[] { "Acme Plumbing", "Plumbing", "5550200" }, new[] { "textViewDirectoryName", "textViewDirectoryType", "textViewDirectoryPhone" }.Select(id => Device.Find<TextView>(id, "DirectoryList", 0).Text));
            Device.Scroll("DirectoryList");
            // After the scroll every vendor in the store is listed.
            Assert.Equal(Server.Store.Vendors.Count, RowCount("DirectoryList"));

            Device.TapMenu("action_search");
            Device.Search("electric");
            Assert.Equal(new[] { "Bright Electric" }, Texts("textViewDirectoryName", "DirectoryList"));
            Device.Search(null);

            Device.TapMenu("action_filter");
            // The vendor filter dialog has no Status group, unlike the work-order one.
            Assert.DoesNotContain("Status", Device.Screen());
            // Type row 0 is the one Acme Plumbing belongs to, so only it stays.
            Device.TapRow("VendorTypeRadioButtonList", 0);
            Device.Tap("apply_filters_button");
            Assert.Equal(new[] { "Acme Plumbing" }, Texts("textViewDirectoryName", "DirectoryList"));

            Device.TapRow("DirectoryList", 0);
            Assert.IsType<DirectoryDetailActivity>(Device.CurrentActivity);
            Assert.Equal(1, Device.CurrentActivity.Intent.Extras.Get("DirectoryIdKey"));
        }

        [Fact]
        public void Activity_log_lists_the_changes_by_day_and_its_links_open_what_they_name()
        {
            SignInAs("maria@harbor.test", "Maria#2024");
            // Added after sign-in, so only the activity log, loaded on opening, shows it.
            var w = new Server.WorkOrder { Id = Server.Store.NextId(), Title = "Hinge fix", FacilityId = 1, CreatedById = Maria, CreatedOn = DateTime.UtcNow };
            Server.Store.WorkOrders.Add(w);
            addedWorkOrders.Add(w);
            Server.Store.Log(0, w.Id, w.Title, Server.Store.UserById(Maria), 1, null, new Server.LogDetail { FieldName = "Title", NewValue = w.Title });

            Device.Tap("linearLayout_activityLog");
            // The day is Maria's, in her time zone; its header says Today when that is the device's day too.
            string day = WorkOrder.Helpers.DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(DateTime.UtcNow, SharedPreferences.Instance.Timezone).ToString("dd MMM yyyy");
            // Row 0 is the day header and row 1 the new entry.
            Assert.Equal(day == DateTime.Now.ToString("dd MMM yyyy") ? "Today" : day, Device.Find<TextView>("activityLogHeader", "listView", 0).Text);
            Assert.Equal($"Work Order {w.Id} created by Maria Lopez.", Device.Find<TextView>("timeline_description", "listView", 1).Text);

            // Link 0 of the entry opens the work order and link 1 opens its creator's profile.
            Device.TapLink("timeline_description", 0, "listView", 1);
            Assert.IsType<WorkOrderDescriptionActivity>(Device.CurrentActivity);
            Assert.Equal(w.Id.ToString(), Device.CurrentActivity.Intent.GetStringExtra("localWorkOrderId"));
            Device.Back();

            Device.TapLink("timeline_description", 1, "listView", 1);
            Assert.IsType<EditProfileActivity>(Device.CurrentActivity);
        }

        [Fact]
        public void A_note_added_by_an_admin_opens_its_work_order_from_the_activity_log()
        {
            // The admin and the log entry aren't in the cleanup lists, so the finally below
            // removes them even when an assertion fails.
            var admin = new Server.User { Id = Guid.NewGuid().ToString(), FirstName = "Ada", LastName = "Admin", Role = "Admin" };
            Server.Store.Users.Add(admin);
            var note = Server.Store.Log(0, 1, "Leaking roof", admin, 2, null, new Server.LogDetail { FieldName = "WorkOrderNote", NewValue = "Gate code changed" });
            try
            {
                SignInAs("maria@harbor.test", "Maria#2024");
                Device.Tap("linearLayout_activityLog");
                // The entry names the work order by its id, 1, and hides the admin's own name.
                Assert.Equal("A new note has been added to 1 by an admin.", Device.Find<TextView>("timeline_description", "listView", 1).Text);
                Device.TapLink("timeline_description", 0, "listView", 1);
                Assert.IsType<WorkOrderDescriptionActivity>(Device.CurrentActivity);
                Assert.Equal("1", Device.CurrentActivity.Intent.GetStringExtra("localWorkOrderId"));
            }
            finally
            {
                Server.Store.Logs.Remove(note);
                Server.Store.Users.Remove(admin);
            }
        }

        [Fact]
        public void Menu_opens_the_own_profile_and_logs_out()
        {
            SignInAs("owner@harbor.test", "Owner#2024");
            Device.Tap("linearLayout_menu");
            Assert.Equal("Olivia Owens", Device.Find<TextView>("textViewMenuUserName").Text);

            Device.Tap("linearLayout_profile");
            Assert.IsType<EditProfileActivity>(Device.CurrentActivity);
            // The profile screen opens on the signed-in user's own id.
            Assert.Equal(Owner, Device.CurrentActivity.Intent.GetStringExtra("ProfileId"));
            Device.Back();

            Device.Tap("linearLayout_logout");
            Assert.IsType<LoginActivity>(Device.CurrentActivity);
            Assert.False(SharedPreferences.Instance.LoggedIn);
            // Logging out clears both the signed-in flag and the token.
            Assert.Null(SharedPreferences.Instance.JwtToken);
            Device.Back();
            // Back from the login screen closes the app, so no earlier screen stays behind it.
            Assert.True(Device.IsClosed);
        }

        [Fact]
        public void The_menu_shows_the_name_saved_in_the_own_profile()
        {
            // The store's own user object, whose name the save changes.
            var tom = Server.Store.Users.Single(u => u.Id == Tom);
            SignInAs("tom@harbor.test", "Tomtom#2024");
            Device.Tap("linearLayout_menu");
            Device.Tap("linearLayout_profile");
            Device.Type("editTextProfileFirstName", "Thomas");
            try
            {
                Device.Tap("buttonSaveProfile");
                // Saving writes through to the server's user.
                Assert.Equal("Thomas", tom.FirstName);
            }
            finally
            {
                // Restored at once so other tests see the seeded name, even when the save
                // assertion fails.
                tom.FirstName = "Tom";
            }
            Device.Back();
            Device.Tap("linearLayout_workorder");
            Device.Tap("linearLayout_menu");
            // The server holds "Tom" again by now, so "Thomas Baker" shows that the menu uses the
            // name the app saved rather than reading it again from the server.
            Assert.Equal("Thomas Baker", Device.Find<TextView>("textViewMenuUserName").Text);
        }

        [Fact]
        public void A_tap_on_a_vendor_types_radio_button_picks_the_type_as_a_tap_on_its_row_does()
        {
            SignInAs("owner@harbor.test", "Owner#2024");
            Device.Tap("linearLayout_directory");
            Device.TapMenu("action_filter");
            // A tap on the radio button inside row 1, not on the row itself.
            Device.Tap("appCompatRadioButton", "VendorTypeRadioButtonList", 1);
            Device.Tap("apply_filters_button");
            // Apply closes the dialog.
            Assert.Null(Device.Dialog);
            Assert.Equal(new[] { "Bright Electric" }, Texts("textViewDirectoryName", "DirectoryList"));
        }

        [Fact]
        public void A_second_tap_on_the_chosen_vendor_type_keeps_it_chosen()
        {
            SignInAs("owner@harbor.test", "Owner#2024");
            Device.Tap("linearLayout_directory");
            Device.TapMenu("action_filter");
            Device.TapRow("VendorTypeRadioButtonList", 1);
            // The same row twice; the type must still be chosen afterwards.
            Device.TapRow("VendorTypeRadioButtonList", 1);
            Device.Tap("apply_filters_button");
            Assert.Null(Device.Dialog);
            Assert.Equal(new[] { "Bright Electric" }, Texts("textViewDirectoryName", "DirectoryList"));
        }

        [Fact]
        public void Closing_the_vendor_filter_after_applying_no_type_keeps_the_directory()
        {
            SignInAs("owner@harbor.test", "Owner#2024");
            Device.Tap("linearLayout_directory");
            Device.TapMenu("action_filter");
            // Applied with no type chosen, then the popup is closed.
            Device.Tap("apply_filters_button");
            Device.Tap("close_popup");
            Assert.Null(Device.Crash);
            // Without a type the directory stays whole.
            Assert.Equal(Server.Store.Vendors.Count, RowCount("DirectoryList"));
        }

        [Fact]
        public void A_tab_offline_shows_no_internet_and_try_again_reloads_it_once_online()
        {
            SignInAs("tom@harbor.test", "Tomtom#2024");
            // Offline only after sign-in, so the directory tab is the first load to fail.
            Device.Online = false;
            Device.Tap("linearLayout_directory");
            // The pattern match gives null when the top screen isn't WorkOrderActivity, failing
            // IsType; otherwise it's the fragment now in the container.
            Assert.IsType<NoInternetConnectionFragment>(Device.CurrentActivity is WorkOrderActivity a ? a.SupportFragmentManager.FindFragmentById(WorkOrder.Droid.Resource.Id.frameLayout_Container) : null);
            Device.Tap("tryAgainButton");
            // Trying again while still offline keeps the no-internet view.
            Assert.True(Shown("tryAgainButton"));

            Device.Online = true;
            Device.Tap("tryAgainButton");
            Assert.Equal(Server.Store.Vendors.Count, RowCount("DirectoryList"));
        }

        [Fact]
        public async System.Threading.Tasks.Task A_tab_whose_server_fails_shows_something_went_wrong_and_try_again_reloads_it()
        {
            SignInAs("tom@harbor.test", "Tomtom#2024");
            // Stops the shared server. The finally restarts it so the tests after this one still
            // have a server, even when an assertion fails.
            await Server.App.StopAsync();
            try
            {
                Device.Tap("linearLayout_notification");
                Assert.True(Shown("SomethingWentWrongActivityTryAgainButton"));
                Device.Tap("SomethingWentWrongActivityTryAgainButton");
                // A retry while the server is down lands on the error view again.
                Assert.True(Shown("SomethingWentWrongActivityTryAgainButton"));
            }
            finally
            {
                await Server.StartAsync();
            }
            Device.Tap("SomethingWentWrongActivityTryAgainButton");
            // Once the server runs again, one retry loads the notifications.
            Assert.True(Shown("listViewNotifications"));
        }
    }
}
