/*
 * Drives the iOS app end to end against a test server's in-memory store. Each test seeds work
 * orders, sub-tasks, log entries or notifications straight into Server.Store, signs in through the
 * phone, and taps and types through Phone. It then checks both what the screen shows and what the
 * store now holds. Expected counts come from the store, using the same rules the screens should
 * apply, such as non-deleted work orders in a user's facilities. Every test that seeds data
 * removes it again in a finally block, work orders by their shared title prefix, so later tests
 * see the store as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iOSDevice;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.iOS.Views;
using Xunit;
using Server = WorkOrderApi;

namespace iOSTests
{
    /// <summary>
    /// The work-order lists (paging, search, filter), a work order's detail (status, priority,
    /// sub-tasks, a photo), notes of a work order and of a vendor, the work order's log, the activity log and the
    /// notifications with the count on their tab.
    /// </summary>
    public class WorkOrderListDetailTests : PhoneTest
    {
        public WorkOrderListDetailTests(ServerFixture server) : base(server) { }

        /// <summary>
        /// Every work order the tests make has a title starting with this text, which is how
        /// RemoveTestWorkOrders finds them again.
        /// </summary>
        const string TestTitle = "Part two check";
        /// <summary>
        /// Tab indexes in tab-bar order; the directory tab, index 2, is used directly where needed.
        /// </summary>
        const int ActivityLogTab = 1;
        const int NotificationsTab = 3;

        /// <summary>
        /// Looks up a seeded user by email; First throws when none matches, so a misspelt email
        /// fails the test at once.
        /// </summary>
        Server.User User(string email) => Server.Store.Users.First(user => user.Email == email);

        /// <summary>
        /// Work orders of Northgate (unit A-101) the test makes, newest last; they go again after the test.
        /// </summary>
        List<Server.WorkOrder> AddWorkOrders(int count, string assignedToEmail, Func<int, string> title, int categoryId = 1)
        {
            // CreatedOn grows by one minute per index, so with count 30 the item at index 29 is
            // the newest. Ids come from Store.NextId, the creator is always the owner account, and
            // facility and unit are both fixed at 1.
            var made = Enumerable.Range(0, count).Select(i => new Server.WorkOrder
            {
                Id = Server.Store.NextId(), Title = title(i), Description = "Made by the test.", FacilityId = 1, UnitId = 1, CategoryId = categoryId,
                AssignedToId = User(assignedToEmail).Id, CreatedById = User("owner@harbor.test").Id, CreatedOn = DateTime.UtcNow.AddMinutes(i)
            }).ToList();
            // Each test seeds before it signs in, so the lists loaded after sign-in already hold
            // these.
            Server.Store.WorkOrders.AddRange(made);
            return made;
        }

        /// <summary>
        /// Matches by prefix, so it also removes any leftover whose title starts with TestTitle,
        /// and only those.
        /// </summary>
        void RemoveTestWorkOrders() => Server.Store.WorkOrders.RemoveAll(workOrder => workOrder.Title.StartsWith(TestTitle));

        /// <summary>
        /// Counts rows over every section, read through Phone.Get; a table with sections of 20 and
        /// 5 rows gives 25.
        /// </summary>
        static int RowCount(string table) => Phone.Get(() => Enumerable.Range(0, (int)Phone.Outlet<UITableView>(table).NumberOfSections())
            .Sum(section => (int)Phone.Outlet<UITableView>(table).NumberOfRowsInSection(section)));

        /// <summary>
        /// Scrolls to the end of the table (each scroll shows the next rows; the last row asks for the next page).
        /// </summary>
        static int ScrollToEnd(string table)
        {
            // The number of scrolls is fixed at 20 rather than stopping once the count settles, so
            // the returned count covers whatever those 20 scrolls load.
            for (int i = 0; i < 20; i++)
            {
                Phone.Scroll(table);
            }
            return RowCount(table);
        }

        /// <summary>
        /// Expected list length from the store: non-deleted work orders in the user's facilities,
        /// and with onlyMine just those assigned to the user.
        /// </summary>
        int VisibleWorkOrders(string email, bool onlyMine)
        {
            var user = User(email);
            var facilities = Server.Store.FacilitiesOf(user).Select(facility => facility.Id).ToList();
            return Server.Store.WorkOrders.Count(w => !w.Deleted && facilities.Contains(w.FacilityId) && (!onlyMine || w.AssignedToId == user.Id));
        }

        void OpenDetailOf(Server.WorkOrder workOrder)
        {
            // Searches by the full title and opens row 0, so that row must be the wanted order;
            // the seeded titles each carry a distinct suffix.
            Phone.Action("SearchButton_TouchedUp");
            Phone.Type("SearchTextField", workOrder.Title);
            Phone.Return("SearchTextField");
            Phone.TapRow("WorkOrderTableView", 0);
            Assert.Equal("WorkOrderDetailViewController", TopName);
        }

        static string Photo()
        {
            // Writes the bytes of the base64 string to roof.png in the phone's data folder,
            // replacing any earlier file, and returns the path for PickImage.
            var path = Path.Combine(Phone.DataFolder, "roof.png");
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            return path;
        }

        [Fact]
        public void Both_lists_show_a_page_of_25_and_the_next_pages_at_the_last_row_until_the_last_page()
        {
            // Thirty of the signing-in user's own work orders, titled 00 to 29 with two digits, so
            // the user's own list has more than one page of 25.
            AddWorkOrders(30, "maria@harbor.test", i => $"{TestTitle} {i:00}");
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Assert.Equal("WorkOrderViewController", TopName);
                Assert.Equal(25, RowCount("WorkOrderTableView"));
                // Row 0 holds number 29, the one created last, so the list is expected newest
                // first.
                Assert.Contains($"{TestTitle} 29", Phone.Rows("WorkOrderTableView")[0]);
                // Scrolling to the end must load every further page of the user's own orders and
                // nothing beyond them.
                Assert.Equal(VisibleWorkOrders("maria@harbor.test", true), ScrollToEnd("WorkOrderTableView"));

                // Switching to all work orders starts again from a single page of 25.
                Phone.Action("AllWorkOrder_TouchedUp");
                Assert.Equal(25, RowCount("WorkOrderTableView"));
                int all = VisibleWorkOrders("maria@harbor.test", false);
                // The 30 made here plus at least one other visible order, so this list also spans
                // more than one page.
                Assert.True(all > 30);
                // Past the last page no page more is asked for: the rows stay as many as the server holds.
                Assert.Equal(all, ScrollToEnd("WorkOrderTableView"));
                Assert.Equal(all, ScrollToEnd("WorkOrderTableView"));
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        [Fact]
        public void Search_shows_the_two_work_orders_that_match_and_then_none()
        {
            // Two orders assigned to another user in a facility the signing-in user sees; the test
            // expects no other title to hold the search word, and searches all work orders rather
            // than only the user's own.
            AddWorkOrders(2, "tom@harbor.test", i => $"{TestTitle} zeppelin {i}");
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.Action("AllWorkOrder_TouchedUp");
                Phone.Action("SearchButton_TouchedUp");
                Phone.Type("SearchTextField", "zeppelin");
                Phone.Return("SearchTextField");
                var rows = Phone.Rows("WorkOrderTableView");
                Assert.Equal(2, rows.Count);
                Assert.All(rows, row => Assert.Contains("zeppelin", row));

                Phone.Type("SearchTextField", "no such words here");
                Phone.Return("SearchTextField");
                // An empty result must show both no rows and the no-match message.
                Assert.Empty(Phone.Rows("WorkOrderTableView"));
                Assert.Contains("No records match your search.", Phone.Screen());
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        /// <summary>
        /// The filter's rows: priorities 0-3, statuses 4-9, then categories, facilities, assignees, units and creators,
        /// each section with its "All ..." row first.
        /// </summary>
        static int FilterRow(string name) => Phone.Get(() =>
        {
            // Asks the source for each cell instead of reading the visible cells, so rows scrolled
            // off screen are found too.
            var table = Phone.Outlet<UITableView>("filterTableView");
            var source = table.Source;
            // index runs on across sections, so it is the row's place in the whole flattened
            // table: a row in section 1 after four rows in section 0 gets 4, and that flattened
            // number is what TapRow is given.
            int index = 0;
            for (int section = 0; section < (int)source.NumberOfSections(table); section++)
            {
                for (int row = 0; row < (int)source.RowsInSection(table, section); row++, index++)
                {
                    var cell = source.GetCell(table, Foundation.NSIndexPath.FromRowSection(row, section));
                    // A row matches when any label anywhere in its cell, found through Views, has
                    // exactly this text.
                    if (Views(cell).OfType<UILabel>().Any(label => label.Text == name))
                    {
                        return index;
                    }
                }
            }
            // No match fails the test with the row's name in the message instead of tapping a
            // wrong row.
            throw new InvalidOperationException("no filter row " + name);
        });

        /// <summary>
        /// The texts of a table's first row, wherever the table is scrolled to.
        /// </summary>
        static List<string> FirstRowLabels(string table) => Phone.Get(() =>
        {
            var view = Phone.Outlet<UITableView>(table);
            // Walks the whole subview tree of the source's first cell and keeps the text of every
            // label in it.
            return Views(view.Source.GetCell(view, Foundation.NSIndexPath.FromRowSection(0, 0))).OfType<UILabel>().Select(label => label.Text).ToList();
        });

        /// <summary>
        /// Depth first: the view itself, then each subview's whole tree in order.
        /// </summary>
        static IEnumerable<UIView> Views(UIView view) => new[] { view }.Concat(view.Subviews.SelectMany(Views));

        static void Filter(params string[] rows)
        {
            Phone.Action("FilterButton_TouchedUp");
            // Each row's index is looked up just before its tap, so a row that appears only after
            // an earlier tap, like a unit after its facility, is found in the table as it is at
            // that moment.
            foreach (var name in rows)
            {
                Phone.TapRow("filterTableView", FilterRow(name));
            }
            Phone.Tap("applyFilterBtn");
        }

        [Fact]
        public void The_filter_by_category_facility_unit_assignee_and_creator_alone_and_combined_then_reset()
        {
            // Two category-2 orders assigned to another user, so that assignee and that category
            // each match at least these.
            var tomOnes = AddWorkOrders(2, "tom@harbor.test", i => $"{TestTitle} tom {i}", categoryId: 2);
            try
            {
                SignIn("owner@harbor.test", "Owner#2024");
                Phone.Action("AllWorkOrder_TouchedUp");
                // Counted before any filter, to size the first page expected after reset.
                int all = VisibleWorkOrders("owner@harbor.test", false);

                Filter("Tom Baker");
                Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.AssignedToId == User("tom@harbor.test").Id), RowCount("WorkOrderTableView"));

                Filter("Move out Inspection");
                Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.CategoryId == 2), RowCount("WorkOrderTableView"));

                // A facility's units come into the filter once the facility is checked.
                Filter("Northgate Storage", "A-102");
                Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.FacilityId == 1 && w.UnitId == 2), RowCount("WorkOrderTableView"));

                Filter("Olivia Owens");
                Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.CreatedById == User("owner@harbor.test").Id), RowCount("WorkOrderTableView"));

                // Two kinds at once: both must hold (the ids of each kind are sent).
                Filter("Tom Baker", "Move out Inspection");
                var rows = Phone.Rows("WorkOrderTableView");
                // The two made here plus any other non-deleted category-2 order of the same
                // assignee, which is every order meeting both conditions: with three such older
                // orders the list must show 5 rows.
                Assert.Equal(tomOnes.Count + Server.Store.WorkOrders.Count(w => !w.Deleted && w.CategoryId == 2 && w.AssignedToId == User("tom@harbor.test").Id && !tomOnes.Contains(w)), rows.Count);
                // Each made title must appear among the rows.
                Assert.All(tomOnes, workOrder => Assert.Contains(rows, row => row.Contains(workOrder.Title)));

                Phone.Action("FilterButton_TouchedUp");
                Phone.Action("ResetBtn_TouchUpInside");
                // After reset the list is back to its first page, so it holds 25 rows, or all
                // orders when there are fewer: with 40 visible it expects 25.
                Assert.Equal(Math.Min(all, 25), RowCount("WorkOrderTableView"));
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        [Fact]
        public void The_filter_by_priority_and_status_alone_and_with_a_facility_then_reset()
        {
            // Priority 3 and status 4 are the values the test pairs with the High and Closed rows;
            // both are set before sign-in.
            var closedHigh = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} closed high").Single();
            closedHigh.WorkOrderPriority = 3;
            closedHigh.WorkOrderStatus = 4;
            try
            {
                SignIn("owner@harbor.test", "Owner#2024");
                Phone.Action("AllWorkOrder_TouchedUp");
                int all = VisibleWorkOrders("owner@harbor.test", false);

                Filter("High");
                Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.WorkOrderPriority == 3), RowCount("WorkOrderTableView"));

                Filter("Closed");
                Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.WorkOrderStatus == 4), RowCount("WorkOrderTableView"));

                // A section's All row unchecks its rows: no priority is asked for.
                Filter("High", "All Priorities");
                // Checking High and then the All row leaves no priority checked, so the result
                // matches the unfiltered first page.
                Assert.Equal(Math.Min(all, 25), RowCount("WorkOrderTableView"));

                Filter("High", "Closed", "Northgate Storage");
                var rows = Phone.Rows("WorkOrderTableView");
                // All three conditions must hold at once: priority 3, status 4 and facility 1.
                Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.WorkOrderPriority == 3 && w.WorkOrderStatus == 4 && w.FacilityId == 1), rows.Count);
                Assert.Contains(rows, row => row.Contains(closedHigh.Title));

                Phone.Action("FilterButton_TouchedUp");
                Phone.Action("ResetBtn_TouchUpInside");
                Assert.Equal(Math.Min(all, 25), RowCount("WorkOrderTableView"));
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        /// <summary>
        /// Opens the filter panel of all work orders as the owner, restores the stored statuses,
        /// priorities, facilities and units into it, and applies it.
        /// </summary>
        static void ApplyRestoredFilter(List<AppConstants.WorkOrderStatus> statuses, List<AppConstants.WorkOrderPriority> priorities,
            List<int?> facilities = null, List<int?> units = null)
        {
            SignIn("owner@harbor.test", "Owner#2024");
            Phone.Action("AllWorkOrder_TouchedUp");
            Phone.Action("FilterButton_TouchedUp");
            Phone.Run(() =>
            {
                // The panel is found by walking up from the filter table through Superview until a
                // FilterView is reached.
                UIView view = Phone.Outlet<UITableView>("filterTableView");
                while (!(view is FilterView))
                {
                    view = view.Superview;
                }
                ((FilterView)view).UpdateValuesInView(statuses, priorities, new List<int?>(), facilities ?? new List<int?>(), units ?? new List<int?>(), new List<string>(), new List<string>());
            });
            Phone.Tap("applyFilterBtn");
        }

        [Fact]
        public void Restored_status_filters_check_their_own_rows()
        {
            // InProgress and Closed are expected to come back as status values 2 and 4.
            ApplyRestoredFilter(new List<AppConstants.WorkOrderStatus> { AppConstants.WorkOrderStatus.InProgress, AppConstants.WorkOrderStatus.Closed },
                new List<AppConstants.WorkOrderPriority>());
            // Applying the restored filter asks for the stored statuses.
            Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && (w.WorkOrderStatus == 2 || w.WorkOrderStatus == 4)), RowCount("WorkOrderTableView"));
        }

        [Fact]
        public void Restored_priority_filters_check_their_own_rows()
        {
            // Low and High are expected to come back as priority values 1 and 3.
            ApplyRestoredFilter(new List<AppConstants.WorkOrderStatus>(),
                new List<AppConstants.WorkOrderPriority> { AppConstants.WorkOrderPriority.Low, AppConstants.WorkOrderPriority.High });
            // Applying the restored filter asks for the stored priorities.
            Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && (w.WorkOrderPriority == 1 || w.WorkOrderPriority == 3)), RowCount("WorkOrderTableView"));
        }

        [Fact]
        public void A_restored_unit_of_the_first_of_two_restored_facilities_stays_checked()
        {
            // Facilities 1 and 2 with unit 1; the expected count is of orders in unit 1 only.
            ApplyRestoredFilter(new List<AppConstants.WorkOrderStatus>(), new List<AppConstants.WorkOrderPriority>(),
                new List<int?> { 1, 2 }, new List<int?> { 1 });
            // Applying the restored filter asks for Northgate's unit A-101 too.
            Assert.Equal(Server.Store.WorkOrders.Count(w => !w.Deleted && w.UnitId == 1), RowCount("WorkOrderTableView"));
        }

        [Fact]
        public void A_row_opens_the_work_order_fetched_by_its_id_with_its_sub_tasks()
        {
            SignIn("maria@harbor.test", "Maria#2024");
            Phone.Action("AllWorkOrder_TouchedUp");
            // Work order 1 from the seeded data; the texts checked below are those the store holds
            // for it.
            OpenDetailOf(Server.Store.WorkOrderById(1));
            var screen = Phone.Screen();
            Assert.Contains("Leaking roof in A-101", screen);
            Assert.Contains("Water drips near the door after rain.", screen);
            Assert.Contains("Tom Baker", screen);
            Assert.Contains("A-101", screen);
            // The header shows the sub-task count taken from the store, for example "Subtasks:
            // (2)" for two.
            Assert.Contains($"Subtasks: ({Server.Store.WorkOrderById(1).SubTasks.Count})", screen);
        }

        [Fact]
        public void The_status_and_priority_pop_ups_change_the_work_order()
        {
            var workOrder = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} status").Single();
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.Action("AllWorkOrder_TouchedUp");
                OpenDetailOf(workOrder);

                Phone.Tap("workOrderPriorityLabel");
                Phone.Answer("High");
                // Choosing High stores priority 3 and updates the label too.
                Assert.Equal(3, workOrder.WorkOrderPriority);
                Assert.Equal("High", Phone.Get(() => Phone.Outlet<UILabel>("workOrderPriorityLabel").Text));

                Phone.Tap("currentStatusLabel");
                Phone.Answer("On Hold");
                // On Hold is stored as status 3.
                Assert.Equal(3, workOrder.WorkOrderStatus);
                Assert.Equal("On Hold", Phone.Get(() => Phone.Outlet<UILabel>("currentStatusLabel").Text));
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        /// <summary>
        /// Opens the add form, picks the unit at unitRow, types the task only when one is given,
        /// then submits; with null the form is sent without a task.
        /// </summary>
        static void AddSubTask(int unitRow, string task)
        {
            Phone.Tap("+ Add Subtask");
            Phone.Pick("unitDropdownTextView", unitRow);
            if (task != null)
            {
                Phone.Type("subtaskDescriptionTextView", task);
            }
            Phone.Action("AddEditSubtaskButton_TouchUpInside");
        }

        [Fact]
        public void Sub_tasks_are_added_edited_toggled_and_deleted_and_one_without_a_task_is_refused()
        {
            var workOrder = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} sub-tasks").Single();
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.Action("AllWorkOrder_TouchedUp");
                OpenDetailOf(workOrder);

                // Unit row 0 and no task: refused with a message, and nothing reaches the store.
                AddSubTask(0, null);
                Assert.Contains("The task is required.", Phone.Screen());
                Assert.Empty(workOrder.SubTasks);
                // The same form stays open, so typing and submitting again adds the first
                // sub-task.
                Phone.Type("subtaskDescriptionTextView", "Replace the gutter");
                Phone.Action("AddEditSubtaskButton_TouchUpInside");
                AddSubTask(1, "Clean the drain");
                Assert.Equal(new[] { "Replace the gutter", "Clean the drain" }, workOrder.SubTasks.Select(task => task.Task));
                // Unit row 1 is stored as unit id 2.
                Assert.Equal(2, workOrder.SubTasks[1].UnitId);
                Assert.Equal(2, RowCount("workOrderSubtaskTableView"));

                // The first row's buttons: edit, the state check box, delete.
                Phone.Rows("workOrderSubtaskTableView");
                Phone.Action("EditSubTaskButton_TouchUpInside");
                Assert.Contains("Update Subtask", Phone.Screen());
                Phone.Type("subtaskDescriptionTextView", "Replace both gutters");
                Phone.Action("AddEditSubtaskButton_TouchUpInside");
                Assert.Equal("Replace both gutters", workOrder.SubTasks[0].Task);

                Phone.Rows("workOrderSubtaskTableView");

                Phone.Action("SubTaskChangeStateCheckboxButton_TouchUpInside");
                // Checking the box closes the sub-task: state 2, shown as [Closed] before its
                // task.
                Assert.Equal(2, workOrder.SubTasks[0].State);
                Assert.Contains("[Closed] | Replace both gutters", Phone.Rows("workOrderSubtaskTableView")[0]);

                Phone.Rows("workOrderSubtaskTableView");

                Phone.Action("DeleteButton_TouchUpInside");
                // Deleting the first row removes the first sub-task and leaves the second.
                Assert.Equal(new[] { "Clean the drain" }, workOrder.SubTasks.Select(task => task.Task));
                Assert.Single(Phone.Rows("workOrderSubtaskTableView"));
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        /// <summary>
        /// Adds a work order of Tom's with one open sub-task and opens its detail as Maria.
        /// </summary>
        Server.WorkOrder OpenDetailWithOneSubTask(string title)
        {
            var workOrder = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} {title}").Single();
            // The sub-task is given no State; the toggle tests expect it to read 1, open, before
            // the first tap.
            workOrder.SubTasks.Add(new Server.SubTask { Id = Server.Store.NextId(), UnitId = 1, Task = "Check the seal" });
            SignIn("maria@harbor.test", "Maria#2024");
            Phone.Action("AllWorkOrder_TouchedUp");
            OpenDetailOf(workOrder);
            return workOrder;
        }

        [Fact]
        public void A_toggled_sub_task_sends_the_state_it_was_not_in_each_time()
        {
            try
            {
                var workOrder = OpenDetailWithOneSubTask("toggle");
                Phone.Rows("workOrderSubtaskTableView");
                Phone.Action("SubTaskChangeStateCheckboxButton_TouchUpInside");
                Assert.Equal(2, workOrder.SubTasks[0].State);
                Phone.Rows("workOrderSubtaskTableView");
                Phone.Action("SubTaskChangeStateCheckboxButton_TouchUpInside");
                // Each tap sends the state it was not in: 1 goes to 2 and then back to 1.
                Assert.Equal(1, workOrder.SubTasks[0].State);
                Assert.Contains("[Open]", Phone.Rows("workOrderSubtaskTableView")[0]);
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        [Fact]
        public void Offline_a_sub_tasks_toggle_and_delete_change_nothing_and_leave_no_loading_on_the_screen()
        {
            try
            {
                var workOrder = OpenDetailWithOneSubTask("offline sub-task");
                // With the phone offline, neither tap may change the store or leave the loading
                // text on screen.
                Phone.Online = false;
                Phone.Rows("workOrderSubtaskTableView");
                Phone.Action("SubTaskChangeStateCheckboxButton_TouchUpInside");
                Assert.DoesNotContain(WorkOrder.Resources.Strings.Loading, Phone.Screen());
                Phone.Action("DeleteButton_TouchUpInside");
                Assert.DoesNotContain(WorkOrder.Resources.Strings.Loading, Phone.Screen());
                // The state is still 1 and the sub-task is still there.
                Assert.Equal(1, workOrder.SubTasks.Single().State);
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task With_the_server_stopped_a_toggled_sub_task_shows_something_went_wrong_and_no_success()
        {
            SignIn("maria@harbor.test", "Maria#2024");
            Phone.Action("AllWorkOrder_TouchedUp");
            OpenDetailOf(Server.Store.WorkOrderById(1));
            Phone.Rows("workOrderSubtaskTableView");
            // Stopped only after the detail and its sub-tasks are loaded, so only the toggle's
            // call meets the stopped server; the finally restarts it for later tests.
            await Server.StopAsync();
            try
            {
                Phone.Action("SubTaskChangeStateCheckboxButton_TouchUpInside");
                Assert.Contains(Messages.SomethingWentWrong, Phone.Screen());
                Assert.DoesNotContain("Subtask marked complete", Phone.Screen());
            }
            finally
            {
                await Server.StartAsync();
            }
        }

        [Fact]
        public void A_photo_picked_from_the_library_is_added_to_the_work_order()
        {
            var workOrder = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} photo").Single();
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.Action("AllWorkOrder_TouchedUp");
                OpenDetailOf(workOrder);
                Phone.Action("AddPhotosButton_TouchUpInside");
                Phone.Action("GalleryButton_TouchedUp");
                Phone.PickImage(Photo());
                Phone.Tap("Continue");
                // One photo id in the store and a count of 1 on screen.
                Assert.Single(workOrder.PhotoIds);
                Assert.Contains("Photos (1)", Phone.Screen());
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        /// <summary>
        /// Types the note, taps add, then confirms both alerts in order: ADD, then OK.
        /// </summary>
        static void AddNote(string note)
        {
            Phone.Type("NoteTextView", note);
            Phone.Action("AddNoteBtn_TouchedUp");
            Phone.Answer("ADD");
            Phone.Answer("OK");
        }

        /// <summary>
        /// Edits the note in row 0 and expects to come back to the notes list afterwards.
        /// </summary>
        static void EditFirstNote(string note)
        {
            Phone.Rows("NotesTableView");
            Phone.Action("EditNote_TouchUpInside");
            Assert.Equal("EditNotesViewController", TopName);
            Phone.Type("NoteTextView", note);
            Phone.Action("SaveButton_TouchUpInside");
            Assert.Equal("WorkOrderNotesViewController", TopName);
        }

        [Fact]
        public void A_work_orders_notes_get_two_added_and_one_edited_and_its_log_shows_them()
        {
            var workOrder = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} notes").Single();
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.Action("AllWorkOrder_TouchedUp");
                OpenDetailOf(workOrder);
                Phone.Action("NoteButton_TouchUpInside");
                Assert.Equal("WorkOrderNotesViewController", TopName);
                AddNote("Tenant called.");
                AddNote("Roofer booked.");
                Assert.Equal(new[] { "Tenant called.", "Roofer booked." }, workOrder.Notes.Select(note => note.Text));

                EditFirstNote("Roofer booked for Monday.");
                // Notes[1] is the second note added and the one shown in row 0, so the notes list
                // shows newest first.
                Assert.Equal("Roofer booked for Monday.", workOrder.Notes[1].Text);
                Assert.Contains("Roofer booked for Monday.", FirstRowLabels("NotesTableView"));

                Phone.Back();
                Phone.Action("LogButton_TouchUpInside");
                Assert.Equal("WorkOrderLogViewController", TopName);
                var log = Phone.Rows("LogTableView");
                Assert.Contains(log, row => row.Contains("Tenant called."));
                // The log records the edit as "from" the old text "to" the new text.
                Assert.Contains(log, row => row.Contains("from Roofer booked. to Roofer booked for Monday."));
            }
            finally
            {
                RemoveTestWorkOrders();
            }
        }

        [Fact]
        public void A_vendors_notes_from_the_directory_get_two_added_and_one_edited()
        {
            var vendor = Server.Store.Vendors.First();
            // The vendor's earlier notes are counted so that only the notes added here are checked
            // and then removed.
            int notesBefore = vendor.Notes.Count;
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.SelectTab(2);
                // Opens the row whose text holds the vendor's name; FindIndex gives -1 when none
                // does.
                Phone.TapRow("DirectoryTableView", Phone.Rows("DirectoryTableView").FindIndex(row => row.Contains(vendor.Name)));
                Phone.Action("NotesButton_TouchUpInside");
                AddNote("Quote received.");
                AddNote("Invoice sent.");
                Assert.Equal(new[] { "Quote received.", "Invoice sent." }, vendor.Notes.Skip(notesBefore).Select(note => note.Text));

                EditFirstNote("Invoice paid.");
                // Notes.Last() is the newest note, the one edited through row 0.
                Assert.Equal("Invoice paid.", vendor.Notes.Last().Text);
                Assert.Contains("Invoice paid.", Phone.Rows("NotesTableView")[0]);
            }
            finally
            {
                // Removes every note past the earlier count, leaving the vendor as it was.
                vendor.Notes.RemoveRange(notesBefore, vendor.Notes.Count - notesBefore);
            }
        }

        [Fact]
        public void The_activity_log_pages_at_its_last_row_and_a_row_opens_the_work_order_it_names()
        {
            var made = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} logged");
            var user = User("maria@harbor.test");
            // Thirty log entries for the made order, each with one detail, so the log spans more
            // than one page of 25.
            for (int i = 0; i < 30; i++)
            {
                Server.Store.Log(0, made[0].Id, made[0].Title, user, 2, null, new Server.LogDetail { FieldName = "Title", OldValue = $"Old {i}", NewValue = $"New {i}" });
            }
            try
            {
                SignIn("maria@harbor.test", "Maria#2024");
                Phone.SelectTab(ActivityLogTab);
                Assert.Equal("ActivityLogViewController", TopName);
                Assert.Equal(25, RowCount("ActivityLogTableView"));
                // An entry counts one row per detail and one row when it has none: 30 entries with
                // one detail each add 30 to the total.
                int total = Server.Store.Logs.Sum(entry => Math.Max(entry.Details.Count, 1));
                // The header shows the loaded rows over the total.
                Assert.Contains($"Records: 25 of {total}", Phone.Screen());
                Assert.Equal(total, ScrollToEnd("ActivityLogTableView"));
                Assert.Contains($"Records: {total} of {total}", Phone.Screen());

                Phone.SelectTab(ActivityLogTab);
                // Row 0 is expected to be one of the entries made here and to open the work order
                // it names.
                Phone.TapRow("ActivityLogTableView", 0);
                Assert.Equal("WorkOrderDetailViewController", TopName);
                Assert.Contains(made[0].Title, Phone.Screen());
            }
            finally
            {
                // Removes every log entry of the made order before the order itself.
                Server.Store.Logs.RemoveAll(entry => entry.EntityId == made[0].Id);
                RemoveTestWorkOrders();
            }
        }

        /// <summary>
        /// Reads the badge text of the notifications tab from the top controller's tab bar; it is
        /// compared with the unread count as a string.
        /// </summary>
        static string NotificationBadge => Phone.Get(() => Phone.Top.TabBarController.ViewControllers[NotificationsTab].TabBarItem.BadgeValue);

        [Fact]
        public void Notifications_open_their_work_order_get_marked_read_and_deleted_and_the_tab_counts_the_unread()
        {
            var tom = User("tom@harbor.test");
            var workOrder = AddWorkOrders(1, "tom@harbor.test", i => $"{TestTitle} notified").Single();
            // Three unread notices for another user, dated a year ahead and one minute apart, so
            // they sort above that user's other notifications with notice 2 first.
            var notices = Enumerable.Range(0, 3).Select(i => new Server.Notification
            {
                Id = Server.Store.NextId(), UserId = tom.Id, NotificationType = "WoAdded", EntityId = workOrder.Id.ToString(),
                Content = $"{TestTitle} notice {i}", Action = "OpenWorkOrder", CreatedOn = DateTime.UtcNow.AddYears(1).AddMinutes(i)
            }).ToList();
            Server.Store.Notifications.AddRange(notices);
            try
            {
                SignIn("tom@harbor.test", "Tomtom#2024");
                // Counted live from the store on each call, so it reflects every mark and delete.
                int unread() => Server.Store.Notifications.Count(n => n.UserId == tom.Id && !n.IsRead && !n.IsRemoved);
                Assert.Equal(unread().ToString(), NotificationBadge);

                Phone.SelectTab(NotificationsTab);
                Assert.Contains($"{TestTitle} notice 2", Phone.Rows("notiticationTableView")[0]);

                // The count after mark-read is one less.
                int before = unread();
                // The row's button opens a choice; Mark as read is picked and the OK alert
                // confirmed.
                Phone.Action("DeleteBtn_TouchedUp");
                Phone.Tap("Mark as read");
                Phone.Answer("OK");
                Assert.True(notices[2].IsRead);
                // The badge must drop by one: with 4 unread before, it must read 3.
                Assert.Equal((before - 1).ToString(), NotificationBadge);
                Assert.Contains("(checked)", Phone.Rows("notiticationTableView")[0]);

                Phone.Action("DeleteBtn_TouchedUp");
                Phone.Tap("Delete");
                Phone.Answer("OK");
                Assert.True(notices[2].IsRemoved);
                // With notice 2 deleted, notice 1 moves up to row 0.
                Assert.Contains($"{TestTitle} notice 1", Phone.Rows("notiticationTableView")[0]);

                Phone.TapRow("notiticationTableView", 0);
                Assert.Equal("WorkOrderDetailViewController", TopName);
                Assert.Contains(workOrder.Title, Phone.Screen());
            }
            finally
            {
                // Removes only these three notices, matched by reference.
                Server.Store.Notifications.RemoveAll(notices.Contains);
                RemoveTestWorkOrders();
            }
        }
    }
}
