/*
 * Turns the add screen's JSON model into read-only text lines. On create, it uploads each photo in
 * order, then sends the work order with the server's photo records in place of the local files.
 * The workOrder field is filled once in OnCreate, and the create handler later rewrites its Photos
 * list. The click and navigation handlers are attached in OnResume and removed in OnPause, so they
 * are live only while the screen is in front and are never added twice after a pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using WorkOrder.Constants;
using WorkOrder.Droid.Helpers;
using WorkOrder.Models;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// The work order being added, as it will be sent (extra listPreview: the add screen's model as
    /// JSON, its photos the local image files), with create and back. Create uploads the photos,
    /// sends the work order and opens it over a fresh work-order screen; back returns to the form.
    /// </summary>
    [Activity(Label = "PreviewWorkOrderActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PreviewWorkOrderActivity : BaseActivity
    {
        /// <summary>
        /// Deserialized from the listPreview extra in OnCreate. It is both what the screen shows
        /// and what the create handler sends.
        /// </summary>
        private WorkOrderAddApiModel workOrder;

        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        private Button buttonBack;
        private Button buttonCreate;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_preview_work_order);
            // The extra is the whole model as JSON. Its Photos carry local file paths in
            // OriginalFileName, which UploadPhotoAsync later reads.
            workOrder = JsonConvert.DeserializeObject<WorkOrderAddApiModel>(Intent.GetStringExtra("listPreview"));

            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarPreview);
            buttonBack = FindViewById<Button>(Resource.Id.buttonPreviewBack);
            buttonCreate = FindViewById<Button>(Resource.Id.buttonPreviewCreate);
            toolbar.Title = "Preview";
            SetSupportActionBar(toolbar);

            FindViewById<TextView>(Resource.Id.textViewPreviewTitle).Text = workOrder.Title;
            FindViewById<TextView>(Resource.Id.textViewPreviewDescription).Text = workOrder.Description;
            FindViewById<TextView>(Resource.Id.textViewPreviewFacility).Text = "Facility: " + workOrder.FacilityName;
            FindViewById<TextView>(Resource.Id.textViewPreviewUnit).Text = "Unit: " + workOrder.UnitName;
            // WorkOrderPriority is used directly as an index into AppConstants.PriorityList, so it
            // must lie within that list's range.
            FindViewById<TextView>(Resource.Id.textViewPreviewPriority).Text = "Priority: " + AppConstants.PriorityList[workOrder.WorkOrderPriority];
            FindViewById<TextView>(Resource.Id.textViewPreviewCategory).Text = "Category: " + workOrder.WorkOrderCategoryName;
            FindViewById<TextView>(Resource.Id.textViewPreviewAssignedTo).Text = "Assigned to: " + workOrder.AssignedToName;
            // With no due date the null-conditional yields null, and the line reads just "Due
            // date: ".
            FindViewById<TextView>(Resource.Id.textViewPreviewDueDate).Text = "Due date: " + workOrder.DueDate?.ToString("MM/dd/yyyy");
            FindViewById<TextView>(Resource.Id.textViewPreviewRecurrence).Text = RecurrenceText(workOrder);
            // A null watcher list counts as zero rather than failing.
            FindViewById<TextView>(Resource.Id.textViewPreviewWatchers).Text = "Watchers: " + (workOrder.WatchersIds?.Count ?? 0);
            // Each set flag gives one label and each unset flag gives null, which the Where drops.
            // With only the first and last flags set the line reads "Notify: e-mail, watchers in
            // app"; with none set it reads "Notify: ".
            FindViewById<TextView>(Resource.Id.textViewPreviewNotifications).Text = "Notify: " + string.Join(", ", new[]
            {
                workOrder.SendReadReceiptEmailNotifications ? "e-mail" : null,
                workOrder.SendReadReceiptInAppNotifications ? "in app" : null,
                workOrder.SendEmailNotificationsToWatchers ? "watchers by e-mail" : null,
                workOrder.SendInAppNotificationsToWatchers ? "watchers in app" : null
            }.Where(x => x != null));
            FindViewById<TextView>(Resource.Id.textViewPreviewFollowUp).Text = "Follow-up: " + workOrder.FollowUpAssigneeName + " " + workOrder.FollowUpInstruction;
            // A null photo list shows as 0.
            FindViewById<TextView>(Resource.Id.textViewPreviewPhotos).Text = "Photos: " + (workOrder.Photos?.Count ?? 0);
        }

        /// <summary>
        /// "Repeats weekly every 2 week(s) on Mon, Thu" or "Repeats monthly on days 1,15".
        /// </summary>
        private static string RecurrenceText(WorkOrderAddApiModel workOrder)
        {
            WorkOrderAddRecurrenceModel recurrence = workOrder.WorkOrderRecurrence;
            // Both a non-recurring work order and a missing recurrence model fall back to the
            // first entry of SetAsRecurringList.
            if (!workOrder.IsRecurring || recurrence == null)
            {
                return AppConstants.SetAsRecurringList[0];
            }
            // Only Frequency 3 takes the monthly branch; every other value is described as weekly.
            if (recurrence.Frequency == 3)
            {
                // The month days are joined with a bare comma, so days 1 and 15 become "1,15".
                return "Repeats monthly on days " + string.Join(",", recurrence.RepeatEveryMonthOn);
            }
            var days = new List<string>();
            // The order starts at Sunday so each index matches System.DayOfWeek, where Sunday is 0
            // and Saturday is 6.
            bool[] chosen = { recurrence.IsSunday, recurrence.IsMonday, recurrence.IsTuesday, recurrence.IsWednesday, recurrence.IsThursday, recurrence.IsFriday, recurrence.IsSaturday };
            for (int day = 0; day < chosen.Length; day++)
            {
                if (chosen[day])
                {
                    // The enum name is cut to three letters: index 4 gives Thursday, then "Thu".
                    days.Add(((DayOfWeek)day).ToString().Substring(0, 3));
                }
            }
            // If no weekday is set, the text ends with "on " and nothing after it.
            return "Repeats weekly every " + recurrence.RepeatEveryNWeek + " week(s) on " + string.Join(", ", days);
        }

        protected override void OnResume()
        {
            base.OnResume();
            buttonBack.Click += ButtonBack_Click;
            buttonCreate.Click += ButtonCreate_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
        }

        protected override void OnPause()
        {
            base.OnPause();
            buttonBack.Click -= ButtonBack_Click;
            buttonCreate.Click -= ButtonCreate_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
        }

        /// <summary>
        /// As on the add screen: each photo is uploaded upright as a JPEG, a failed one is left out
        /// and told of, then the work order goes with the photos that did upload.
        /// </summary>
        private async void ButtonCreate_Click(object sender, EventArgs e)
        {
            // A tap too close to the previous one, by the 200 passed here, is ignored, so one
            // create cannot start twice.
            if (WorkOrder.Helpers.Utils.IsConcurrentClick(200))
            {
                return;
            }
            if (!CheckInternetConnection())
            {
                ShowAlertDialog("Ok", "No internet connection.");
                return;
            }
            // The button stays disabled and IsBusy stays set through every upload and the send, so
            // a second submit cannot begin meanwhile.
            buttonCreate.Enabled = false;
            IsBusy = true;
            var uploadedImages = new List<SendAddedPhoto>();
            bool isImageUploadingFailed = false;
            // Photos are uploaded one after another. A null list is treated as empty, so a work
            // order without photos goes straight to the send.
            foreach (SendAddedPhoto photo in workOrder.Photos ?? new List<SendAddedPhoto>())
            {
                SendAddedPhoto uploaded = await UploadPhotoAsync(photo.OriginalFileName);
                if (uploaded == null)
                {
                    isImageUploadingFailed = true;
                    continue;
                }
                uploadedImages.Add(uploaded);
            }
            // The server's records replace the local files, so only photos that uploaded are sent.
            // For example, three photos with one failure send two.
            workOrder.Photos = uploadedImages;
            // The button and busy state are restored only after this call returns, whatever its
            // result.
            var response = await WorkOrderManager.AddWorkOrder(workOrder);
            IsBusy = false;
            buttonCreate.Enabled = true;
            if (!response.IsSuccess)
            {
                // The server message has its JSON array brackets, quotes and backslashes stripped,
                // so ["Title is required"] shows as Title is required.
                ShowAlertDialog("Ok", string.IsNullOrEmpty(response.Message) ? "Something went wrong, please try again." : response.Message.Replace("[\"", string.Empty).Replace("\"]", string.Empty).Replace("\\", string.Empty));
                return;
            }
            // The partial-upload notice is shown only when the work order itself was created.
            if (isImageUploadingFailed)
            {
                ShowToast("Work order created, some images might not be uploaded.", ToastLength.Long);
            }
            Intent intent = new Intent(this, typeof(WorkOrderDescriptionActivity));
            // response.Data is the new work order's id, put under the key the detail screen reads.
            intent.PutExtra(AndroidConstants.localWorkOrderIdKey, response.Data);
            // The preview and the form below it close; the new work order opens over a fresh
            // work-order screen, whose lists then hold it.
            FinishAffinity();
            StartActivity(typeof(WorkOrderActivity));
            // Started after the work-order screen, so the detail sits on top and back from it
            // lands on that list.
            StartActivity(intent);
        }

        /// <summary>
        /// Takes the file at imagePath through BitmapHelpers.RotateBitmap, compresses it to JPEG at
        /// quality 50 in memory, and uploads the bytes. A failed upload returns null, which the
        /// caller counts as a skipped photo.
        /// </summary>
        private async Task<SendAddedPhoto> UploadPhotoAsync(string imagePath)
        {
            var bitmap = BitmapHelpers.RotateBitmap(imagePath);
            var stream = new System.IO.MemoryStream();
            bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 50, stream);
            var response = await WorkOrderManager.UploadImage(stream.ToArray());
            if (!response.IsSuccess)
            {
                return null;
            }
            // The record keeps the server's ID and FileName, and the server's FileURL is stored in
            // OriginalFileName.
            return new SendAddedPhoto { Id = response.Data.ID, FileName = response.Data.FileName, OriginalFileName = response.Data.FileURL };
        }

        private void ButtonBack_Click(object sender, EventArgs e)
        {
            Finish();
        }

        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // The toolbar's up arrow behaves the same as the system back.
            OnBackPressed();
        }
    }
}
