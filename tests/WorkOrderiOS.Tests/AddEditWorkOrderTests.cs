/*
 * Drives the iOS app through a simulated Phone against the shared server fixture. Each test signs
 * in, opens the add screen, fills the form through outlets, pickers and actions, and then checks
 * both the view controller on top and what the server Store saved. FillWorkOrder and
 * AssertSavedAsFilled are a pair: the ids, priority, counts and recurrence flags asserted are the
 * server's form of the picker indexes and taps in the fill. Changing a pick therefore means
 * changing the assertion too. Some tests alter shared state, namely the Phone's Online flag and
 * the store's categories; the categories are put back in finally. The edit test also snapshots
 * every other work order to show that only one changed.
 */
using System;
using System.IO;
using System.Linq;
using iOSDevice;
using UIKit;
using WorkOrder.iOS;
using WorkOrder.iOS.Views;
using Xunit;

namespace iOSTests
{
    /// <summary>
    /// Add a work order (through Preview or straight from Create, with photos, watchers, a recurrence and
    /// notification settings), the validation that stops it, edit one from its detail, and its notification settings.
    /// </summary>
    public class AddEditWorkOrderTests : PhoneTest
    {
        /// <summary>
        /// Hands the shared server fixture to PhoneTest, which exposes it as Server.
        /// </summary>
        public AddEditWorkOrderTests(ServerFixture server) : base(server) { }

        /// <summary>
        /// Writes the bytes decoded from the embedded base64 string into the phone's data folder
        /// under the given name and returns the path for PickImage. Reusing a name overwrites the
        /// file.
        /// </summary>
        static string Photo(string name)
        {
            var path = Path.Combine(Phone.DataFolder, name);
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            return path;
        }

        /// <summary>
        /// Reads the named text field's Text through Phone.Get, which returns the value the lambda
        /// produces.
        /// </summary>
        static string Text(string name) => Phone.Get(() => Phone.Outlet<UITextField>(name).Text);

        /// <summary>
        /// Last returns the newest work order with this title, so a title reused earlier resolves
        /// to the latest one. It throws when none matches.
        /// </summary>
        WorkOrderApi.WorkOrder Saved(string title) => Server.Store.WorkOrders.Last(w => w.Title == title);

        /// <summary>
        /// Every add test starts here: it signs in as the owner account, presses add and fails
        /// early unless the add controller is on top.
        /// </summary>
        static void OpenAddScreen()
        {
            SignIn("owner@harbor.test", "Owner#2024");
            Phone.Action("AddWorkOrderBtn_TouchedUp");
            Assert.Equal("WorkOrderAddViewController", TopName);
        }

        /// <summary>
        /// Title, description, Northgate's unit A-102, Tom as assignee, High, a category, a due date, a weekly recurrence on
        /// Monday and Friday, the first two watchers, in-app notices to watchers, two photos.
        /// </summary>
        static void FillWorkOrder(string title)
        {
            Phone.Type("titleTextField", title);
            Phone.Type("descriptionTextField", "Water drips from the ceiling.");
            // The unit choices depend on the facility, so the facility must be picked before the
            // unit, as The_units_offered_follow_the_chosen_facility shows.
            Phone.Pick("facilityTextField", 0);
            Phone.Pick("assignToTextField", 2);
            // Unit index 1 is saved as UnitId 2, and priority index 2 as WorkOrderPriority 3, per
            // AssertSavedAsFilled.
            Phone.Pick("unitTextField", 1);
            Phone.Pick("priorityTextField", 2);
            Phone.Pick("CategoryTextFiled", 0);
            Phone.PickDate("dueDateTextField", new DateTime(2027, 3, 15));
            // Index 6 opens the recurrence view. Submit there is enabled only once a weekday is
            // ticked, so both days are tapped before submitButton.
            Phone.Pick("setAsRecurringTextField", 6);
            Phone.Switch("setWeeklyRecurrenceSwitch", true);
            Phone.Tap("mondayCheckboxButton");
            Phone.Tap("fridayCheckboxButton");
            Phone.Tap("submitButton");
            // Selects the first two watcher rows, which is why two WatchersIds are expected.
            Phone.Tap("watchersLabel");
            Phone.TapRow("watchersTableView", 0);
            Phone.TapRow("watchersTableView", 1);
            Phone.Tap("closeButton");
            // Opens the notification options and turns on in-app notices to watchers, saved as
            // SendInAppNotificationsToWatchers.
            Phone.Tap("notificationsTextField");
            Phone.Tap("watchersSendInAppNotificationButton");
            Phone.Tap("closeButton");
            // Each photo goes through the add-photo action, the Choose Photo answer and the image
            // picker, giving the two PhotoIds asserted later.
            foreach (var photo in new[] { Photo("one.png"), Photo("two.png") })
            {
                Phone.Action("AddPhotoButton_TouchUpInside");
                Phone.Answer("Choose Photo");
                Phone.PickImage(photo);
            }
        }

        /// <summary>
        /// Checks that the detail screen is on top and that the stored record matches
        /// FillWorkOrder. Frequency 2 is what the weekly choice is sent as, against 3 for the
        /// monthly test. Weekly recurrence sends RepeatEveryNWeek as 1 and no TerminateOn, because
        /// the fill sets no end date.
        /// </summary>
        void AssertSavedAsFilled(string title)
        {
            Assert.Equal("WorkOrderDetailViewController", TopName);
            Assert.Contains(title, Phone.Screen());
            var saved = Saved(title);
            Assert.Equal(1, saved.FacilityId);
            Assert.Equal(2, saved.UnitId);
            Assert.Equal(3, saved.WorkOrderPriority);
            Assert.Equal(new DateTime(2027, 3, 15), saved.DueDate);
            Assert.Equal(2, saved.WatchersIds.Count);
            Assert.Equal(2, saved.PhotoIds.Count);
            Assert.True(saved.SendInAppNotificationsToWatchers);
            Assert.True(saved.IsRecurring);
            Assert.Equal(2, saved.WorkOrderRecurrence.Frequency);
            Assert.True(saved.WorkOrderRecurrence.IsMonday && saved.WorkOrderRecurrence.IsFriday);
            Assert.False(saved.WorkOrderRecurrence.IsTuesday);
            Assert.Equal(1, saved.WorkOrderRecurrence.RepeatEveryNWeek);
            Assert.Null(saved.WorkOrderRecurrence.TerminateOn);
        }

        [Fact]
        public void A_work_order_with_photos_watchers_and_a_weekly_recurrence_is_created_through_the_preview()
        {
            OpenAddScreen();
            FillWorkOrder("Gate through preview");
            // Preview shows the unsaved order; its labels must already reflect the title, the
            // weekly recurrence and the photo count.
            Phone.Action("PreviewButton_TouchedUp");
            Assert.Equal("WorkOrderPreviewViewController", TopName);
            Assert.Equal("Gate through preview", Phone.Get(() => Phone.Outlet<UILabel>("workOrderTitle").Text));
            Assert.Equal("Weekly", Phone.Get(() => Phone.Outlet<UILabel>("recurringForLabel").Text));
            Assert.Equal("2", Phone.Get(() => Phone.Outlet<UILabel>("photoCountLabel").Text));

            Phone.Action("CreateButton_TouchedUp");
            AssertSavedAsFilled("Gate through preview");
        }

        [Fact]
        public void Trying_again_after_the_server_refused_the_preview_sends_each_photo_once()
        {
            OpenAddScreen();
            FillWorkOrder("Gate on the second try");
            Phone.Action("PreviewButton_TouchedUp");
            // The categories are copied before clearing, so finally can restore them. While the
            // list is empty the server refuses the create with Unknown category., and the preview
            // stays on top.
            var categories = Server.Store.Categories.ToList();
            Server.Store.Categories.Clear();
            try
            {
                Phone.Action("CreateButton_TouchedUp");
                Assert.Contains("Unknown category.", Phone.Alert.Message);
                Phone.Answer("OK");
                Assert.Equal("WorkOrderPreviewViewController", TopName);
            }
            finally
            {
                Server.Store.Categories.AddRange(categories);
            }

            // Try Again resends from the preview. The PhotoIds count of two checked in
            // AssertSavedAsFilled is what shows each photo was sent once.
            Phone.Tap("Try Again");
            AssertSavedAsFilled("Gate on the second try");
        }

        [Fact]
        public void Trying_again_on_the_preview_once_the_network_is_back_shows_it_once_and_creates_it()
        {
            OpenAddScreen();
            FillWorkOrder("Gate back online");
            Phone.Action("PreviewButton_TouchedUp");
            // With the network off, create raises an alert and Try Again fails again. The network
            // comes back only before the tap on the no-internet view's own button.
            Phone.Online = false;
            Phone.Action("CreateButton_TouchedUp");
            Phone.Answer("OK");
            Phone.Tap("Try Again");
            Phone.Online = true;
            // The no-internet view is in front: its Try Again is the one a finger reaches.
            Phone.Run(() => ((NoInternetView)Phone.Top.View.Subviews.Last(view => !view.Hidden)).TryAgainButton.SendActionForControlEvents(UIControlEvent.TouchUpInside));

            // After the retries the preview still holds exactly two photos, a single no-internet
            // view and a hidden loader, so repeated attempts have not stacked views or photos.
            Assert.Equal(2, Phone.Get(() => Phone.Outlet<UIStackView>("PhotoStackView").ArrangedSubviews.Length));
            Assert.Single(Phone.Get(() => Phone.Top.View.Subviews.OfType<NoInternetView>().ToList()));
            Assert.True(Phone.Get(() => Phone.Top.View.Subviews.OfType<LoaderView>().Single().Hidden));
            Phone.Action("CreateButton_TouchedUp");
            AssertSavedAsFilled("Gate back online");
        }

        [Fact]
        public void A_work_order_with_photos_watchers_and_a_weekly_recurrence_is_created_straight_from_create()
        {
            OpenAddScreen();
            FillWorkOrder("Gate straight from create");
            Phone.Action("CreateButton_TouchUpInside");
            AssertSavedAsFilled("Gate straight from create");
        }

        [Fact]
        public void An_empty_title_is_stopped_by_validation_and_nothing_is_sent()
        {
            OpenAddScreen();
            // The count is taken first, so the last assertion shows that neither create nor
            // preview sent anything.
            var count = Server.Store.WorkOrders.Count;
            Phone.Type("descriptionTextField", "No title given.");
            Phone.Pick("facilityTextField", 0);
            Phone.Pick("priorityTextField", 0);

            // Both create and preview are tried with no title, and neither leaves the add screen.
            Phone.Action("CreateButton_TouchUpInside");
            Phone.Action("PreviewButton_TouchedUp");

            Assert.Equal("WorkOrderAddViewController", TopName);
            Assert.Equal("Title is required", Phone.Get(() => Phone.Outlet<UILabel>("titleValidationErrorLabel").Text));
            Assert.Equal(count, Server.Store.WorkOrders.Count);
        }

        [Fact]
        public void Picking_a_priority_after_a_refused_create_clears_its_required_message()
        {
            OpenAddScreen();
            Phone.Type("titleTextField", "Priority picked late");
            Phone.Type("descriptionTextField", "No priority at first.");
            Phone.Pick("facilityTextField", 0);
            // Priority is left unset, so create marks it required; picking one afterwards empties
            // the message.
            Phone.Action("CreateButton_TouchUpInside");
            Assert.Equal("Priority is required", Phone.Get(() => Phone.Outlet<UILabel>("priorityValidationErrorLabel").Text));

            Phone.Pick("priorityTextField", 1);
            Assert.Equal("", Phone.Get(() => Phone.Outlet<UILabel>("priorityValidationErrorLabel").Text));
        }

        [Fact]
        public void A_monthly_recurrence_with_a_terminate_date_is_sent_as_the_monthly_model()
        {
            OpenAddScreen();
            Phone.Type("titleTextField", "Extinguisher check");
            Phone.Type("descriptionTextField", "Check every extinguisher.");
            Phone.Pick("facilityTextField", 1);
            Phone.Pick("priorityTextField", 0);
            Phone.Pick("setAsRecurringTextField", 6);
            Phone.Switch("setMonthlyRecurrenceSwitch", true);
            // A repeat of 2 becomes RepeatEveryNMonth 2, the text 1,15 becomes the days 1 and 15,
            // and the end-date text becomes TerminateOn. The monthly model is sent with Frequency
            // 3 and the weekday flags false.
            Phone.Type("monthlyRepeatOnTextField", "2");
            Phone.Type("monthlyRepeatEveryMonthOnTextField", "1,15");
            Phone.Type("terminatedOnTextField", "12/31/2027");
            Phone.Tap("submitButton");
            Phone.Action("CreateButton_TouchUpInside");

            Assert.Equal("WorkOrderDetailViewController", TopName);
            var recurrence = Saved("Extinguisher check").WorkOrderRecurrence;
            Assert.Equal(3, recurrence.Frequency);
            Assert.Equal(new[] { 1, 15 }, recurrence.RepeatEveryMonthOn);
            Assert.Equal(2, recurrence.RepeatEveryNMonth);
            Assert.Equal(new DateTime(2027, 12, 31), recurrence.TerminateOn);
            Assert.False(recurrence.IsMonday);
        }

        [Fact]
        public void The_recurrence_view_submits_a_weekly_schedule_only_once_a_day_is_ticked()
        {
            OpenAddScreen();
            Phone.Pick("setAsRecurringTextField", 6);
            Phone.Switch("setWeeklyRecurrenceSwitch", true);
            // Submit starts disabled, turns on when a day is ticked and turns off again when the
            // only ticked day is cleared.
            Assert.False(Phone.Get(() => Phone.Outlet<UIButton>("submitButton").Enabled));

            Phone.Tap("wednesdayCheckboxButton");
            Assert.True(Phone.Get(() => Phone.Outlet<UIButton>("submitButton").Enabled));
            Phone.Tap("wednesdayCheckboxButton");
            Assert.False(Phone.Get(() => Phone.Outlet<UIButton>("submitButton").Enabled));
        }

        [Fact]
        public void The_units_offered_follow_the_chosen_facility()
        {
            OpenAddScreen();
            // With no facility chosen, no unit is offered, so picking one throws.
            Assert.Throws<InvalidOperationException>(() => Phone.Pick("unitTextField", 0));

            Phone.Pick("facilityTextField", 0);
            Phone.Pick("unitTextField", 1);
            Assert.Equal("Northgate Storage", Text("facilityTextField"));
            Assert.Equal("A-102", Text("unitTextField"));

            // Changing the facility clears the unit text. The second facility's units start with
            // B-201, and index 2 is out of range for it.
            Phone.Pick("facilityTextField", 1);
            Assert.Equal("", Text("unitTextField"));
            Phone.Pick("unitTextField", 0);
            Assert.Equal("B-201", Text("unitTextField"));
            Assert.Throws<InvalidOperationException>(() => Phone.Pick("unitTextField", 2));
        }

        /// <summary>
        /// Opens the edit screen of the work order with the title from the detail's Edit.
        /// </summary>
        void EditFromDetail(string title)
        {
            Phone.Action("AllWorkOrder_TouchedUp");
            // FindIndex locates the first list row whose text contains the title.
            var row = Phone.Rows("WorkOrderTableView").ToList().FindIndex(text => text.Contains(title));
            Phone.TapRow("WorkOrderTableView", row);
            Assert.Equal("WorkOrderDetailViewController", TopName);
            Phone.Action("EditButton_TouchedUp");
            Assert.Equal("WorkOrderEditViewController", TopName);
            Assert.Equal(title, Text("titleTextField"));
        }

        [Fact]
        public void Editing_changes_the_title_unit_and_watchers_removes_a_photo_and_the_detail_shows_it()
        {
            OpenAddScreen();
            FillWorkOrder("Gate to edit");
            Phone.Action("CreateButton_TouchUpInside");
            var saved = Saved("Gate to edit");
            // Snapshot of every other work order's id, title, unit, watcher count and photo count,
            // compared after saving to show that only this order changed.
            var others = Server.Store.WorkOrders.Where(w => w.Id != saved.Id).Select(w => (w.Id, w.Title, w.UnitId, w.WatchersIds.Count, w.PhotoIds.Count)).ToList();
            // The second photo's id is the one expected to survive, since Remove photo 1 takes out
            // the first.
            var kept = saved.PhotoIds[1];
            Phone.Back();

            EditFromDetail("Gate to edit");
            // Typing the follow-up instructions leaves the rest of the form editable.
            Phone.Type("followUpAssigneeInstructionTextView", "Ring before coming in.");
            // The edit form opens on the saved unit. Switching the facility clears the unit, and
            // switching back restores the saved A-102.
            Assert.Equal("A-102", Text("unitTextField"));
            Phone.Pick("facilityTextField", 1);
            Assert.Equal("", Text("unitTextField"));
            Phone.Pick("unitTextField", 1);
            Assert.Equal("B-202", Text("unitTextField"));
            Phone.Pick("facilityTextField", 0);
            Assert.Equal("A-102", Text("unitTextField"));
            Phone.Type("titleTextField", "Gate edited");
            // Unit index 0 of the first facility is saved as UnitId 1.
            Phone.Pick("unitTextField", 0);
            Phone.Tap("watchersHeaderLabel");
            // Tapping the second watcher row again deselects it, leaving the single watcher
            // asserted below.
            Phone.TapRow("watchersTableView", 1);
            Phone.Tap("closeButton");
            Phone.Tap("Remove photo 1");
            Phone.Action("SaveButton_TouchedUp");

            Assert.Equal("WorkOrderDetailViewController", TopName);
            Assert.Contains("Gate edited", Phone.Screen());
            // saved is the object held in the store, so these assertions read the values the edit
            // wrote.
            Assert.Equal("Gate edited", saved.Title);
            Assert.Equal(1, saved.UnitId);
            Assert.Single(saved.WatchersIds);
            Assert.Equal(new[] { kept }, saved.PhotoIds);
            Assert.Equal(others, Server.Store.WorkOrders.Where(w => w.Id != saved.Id).Select(w => (w.Id, w.Title, w.UnitId, w.WatchersIds.Count, w.PhotoIds.Count)).ToList());
        }

        [Fact]
        public void The_notification_settings_of_a_work_order_open_on_its_settings_and_are_sent_from_its_detail()
        {
            OpenAddScreen();
            FillWorkOrder("Gate notices");
            Phone.Action("CreateButton_TouchUpInside");
            var saved = Saved("Gate notices");

            // The notification view opens with the saved in-app option for watchers selected. The
            // two taps turn it off and turn read receipts on, and closing saves them with a
            // confirmation alert; email notices to watchers remain on.
            Phone.Action("NotificationButton_TouchUpInside");
            Assert.True(Phone.Get(() => Phone.Outlet<UIButton>("editSendInAppNotificationButton").Selected));
            Phone.Tap("editSendInAppNotificationButton");
            Phone.Tap("readReceiptSendInAppNotificationButton");
            Phone.Tap("closeButton");

            Assert.Contains("Notification settings saved.", Phone.Alert.Message);
            Assert.True(saved.SendReadReceiptInAppNotifications);
            Assert.False(saved.SendInAppNotificationsToWatchers);
            Assert.True(saved.SendEmailNotificationsToWatchers);
        }
    }
}
