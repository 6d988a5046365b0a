/*
 * Takes the work order id from a string extra and finds every view once in OnCreate. On each
 * OnResume it attaches its handlers and reloads through LoadWorkOrderAsync. The loaded data lives
 * in WorkOrderDetail and workOrderSubTasks, and ShowWorkOrder paints the views from them.
 * ShowWorkOrder also hands the list to a new WorkOrderSubtaskAdapter. The public
 * ChangeSubTaskState, EditSubTask and DeleteSubTask each take a sub-task id and send one request.
 * On success they reload the whole screen rather than patching a row. ErrorViews is given the
 * scroll view and LoadWorkOrderAsync, and switches between content, no-internet and error views.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using WorkOrder.Constants;
using WorkOrder.Droid.Adapters;
using WorkOrder.Helpers;
using WorkOrder.Droid.Helpers;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A work order's detail (extra localWorkOrderId): its fields, status and priority, its
    /// sub-tasks and its latest note, with the ways on to its notes, its history log and a mail
    /// reporting an issue. It loads again on every resume, so it shows what those screens changed.
    /// </summary>
    [Activity(Label = "WorkOrderDescriptionActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WorkOrderDescriptionActivity : BaseActivity
    {
        /// <summary>
        /// Null until the first successful load. The report-issue handler checks it before
        /// serializing it for the mail screen.
        /// </summary>
        public WorkOrderDetailModel WorkOrderDetail { get; set; }

        /// <summary>
        /// Parsed from a string extra. The notes screen is later given the same id as an int, and
        /// the logs screen as a string.
        /// </summary>
        private int workOrderId;
        /// <summary>
        /// Starts empty and is replaced on each successful load. The sub-task methods look ids up
        /// in whatever list is current.
        /// </summary>
        private List<WorkOrderSubTask> workOrderSubTasks = new List<WorkOrderSubTask>();

        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        private ScrollView scrollViewWorkOrderDescription;
        private TextView textViewTitle, textViewDescription, textViewStatus, textViewPriority, textViewFacility, textViewUnit, textViewCategory;
        private TextView textViewAssignedTo, textViewCreatedBy, textViewCreatedOn, textViewDueDate, textViewFollowUp, textViewRecurrence, textViewPhotos, textViewLastNote;
        private ListView listViewSubTasks;
        private Button buttonNotes, buttonLogs, buttonReportIssue;
        private ErrorViews errorViews;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_work_order_description);
            // Convert.ToInt32 turns a null string into 0, so a missing extra gives id 0; a
            // non-numeric string throws here.
            workOrderId = Convert.ToInt32(Intent.GetStringExtra(Helpers.AndroidConstants.localWorkOrderIdKey));

            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarWorkOrderDescription);
            scrollViewWorkOrderDescription = FindViewById<ScrollView>(Resource.Id.scrollViewWorkOrderDescription);
            textViewTitle = FindViewById<TextView>(Resource.Id.textViewWorkOrderTitle);
            textViewDescription = FindViewById<TextView>(Resource.Id.textViewWorkOrderDescription);
            textViewStatus = FindViewById<TextView>(Resource.Id.textViewWorkOrderStatus);
            textViewPriority = FindViewById<TextView>(Resource.Id.textViewWorkOrderPriority);
            textViewFacility = FindViewById<TextView>(Resource.Id.textViewWorkOrderFacility);
            textViewUnit = FindViewById<TextView>(Resource.Id.textViewWorkOrderUnit);
            textViewCategory = FindViewById<TextView>(Resource.Id.textViewWorkOrderCategory);
            textViewAssignedTo = FindViewById<TextView>(Resource.Id.textViewWorkOrderAssignedTo);
            textViewCreatedBy = FindViewById<TextView>(Resource.Id.textViewWorkOrderCreatedBy);
            textViewCreatedOn = FindViewById<TextView>(Resource.Id.textViewWorkOrderCreatedOn);
            textViewDueDate = FindViewById<TextView>(Resource.Id.textViewWorkOrderDueDate);
            textViewFollowUp = FindViewById<TextView>(Resource.Id.textViewWorkOrderFollowUp);
            textViewRecurrence = FindViewById<TextView>(Resource.Id.textViewWorkOrderRecurrence);
            textViewPhotos = FindViewById<TextView>(Resource.Id.textViewWorkOrderPhotos);
            textViewLastNote = FindViewById<TextView>(Resource.Id.textViewLastNote);
            listViewSubTasks = FindViewById<ListView>(Resource.Id.listViewSubTasks);
            buttonNotes = FindViewById<Button>(Resource.Id.buttonWorkOrderNotes);
            buttonLogs = FindViewById<Button>(Resource.Id.buttonWorkOrderLogs);
            buttonReportIssue = FindViewById<Button>(Resource.Id.buttonReportIssue);
            // ErrorViews is built once with the scroll view and the load method; it is attached
            // and detached with the other handlers.
            errorViews = new ErrorViews(this, scrollViewWorkOrderDescription, LoadWorkOrderAsync);
            // The title shows the id as parsed, for example "Work Order #42".
            toolbar.Title = "Work Order #" + workOrderId;
            SetSupportActionBar(toolbar);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            buttonNotes.Click += ButtonNotes_Click;
            buttonLogs.Click += ButtonLogs_Click;
            buttonReportIssue.Click += ButtonReportIssue_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
            errorViews.Attach();
            // This load runs on every resume: the first one after OnCreate and each return from
            // the notes, logs or mail screens.
            await LoadWorkOrderAsync();
        }

        protected override void OnPause()
        {
            base.OnPause();
            buttonNotes.Click -= ButtonNotes_Click;
            buttonLogs.Click -= ButtonLogs_Click;
            buttonReportIssue.Click -= ButtonReportIssue_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
            errorViews.Detach();
        }

        /// <summary>
        /// The detail and the sub-tasks come in two calls; the screen shows either both or the
        /// no-internet or error view.
        /// </summary>
        private async Task LoadWorkOrderAsync()
        {
            // With no connection nothing is requested, and the no-internet view takes the
            // content's place.
            if (!CheckInternetConnection())
            {
                errorViews.ShowNoInternetConnection();
                return;
            }
            IsBusy = true;
            var detailResponse = await WorkOrderManager.GetWorkOrderDetail(workOrderId);
            // Sub-tasks are fetched only after the detail succeeds. If the detail failed, this
            // stays null, and the || below stops at the detail check, so the null is never read.
            var subTasksResponse = detailResponse.IsSuccess ? await WorkOrderManager.GetWorkOrderSubTasks(workOrderId) : null;
            IsBusy = false;
            if (!detailResponse.IsSuccess || !subTasksResponse.IsSuccess)
            {
                errorViews.ShowSomethingWentWrong();
                return;
            }
            // Both fields change only when both calls succeed. A failed reload leaves the previous
            // data behind the error view.
            WorkOrderDetail = detailResponse.Data;
            // A successful response with no list shows an empty sub-task list.
            workOrderSubTasks = subTasksResponse.Data ?? new List<WorkOrderSubTask>();
            errorViews.ShowContent();
            ShowWorkOrder();
        }

        /// <summary>
        /// Times are shown in the user's time zone (SharedPreferences.Timezone).
        /// </summary>
        private void ShowWorkOrder()
        {
            // With no stored time zone the offset "+00:00" is used, so times are shown as in UTC.
            string timezone = SharedPreferences.Timezone ?? "+00:00";
            textViewTitle.Text = WorkOrderDetail.Title;
            textViewDescription.Text = WorkOrderDetail.Description;
            // Status and priority are stored as numbers used directly as indexes into the
            // AppConstants lists.
            textViewStatus.Text = "Status: " + AppConstants.StatusList[WorkOrderDetail.WorkOrderStatus];
            textViewPriority.Text = "Priority: " + AppConstants.PriorityList[WorkOrderDetail.WorkOrderPriority];
            textViewFacility.Text = "Facility: " + WorkOrderDetail.FacilityName;
            textViewUnit.Text = "Unit: " + WorkOrderDetail.UnitName;
            textViewCategory.Text = "Category: " + WorkOrderDetail.WorkOrderCategoryName;
            textViewAssignedTo.Text = "Assigned to: " + WorkOrderDetail.AssignedToName;
            textViewCreatedBy.Text = "Created by: " + WorkOrderDetail.CreatedBy;
            // CreatedOn is treated as UTC, shifted by the preferred offset, then formatted for the
            // detail view.
            textViewCreatedOn.Text = "Created on: " + DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(WorkOrderDetail.CreatedOn, timezone).GetDateTimeForDetailView();
            // Unlike CreatedOn, the due date is shown as stored, with no time-zone shift, as
            // month/day/four-digit year. With no due date it is blank.
            textViewDueDate.Text = "Due date: " + WorkOrderDetail.DueDate?.ToString("MM/dd/yyyy");
            textViewFollowUp.Text = "Follow-up: " + WorkOrderDetail.FollowUpAssigneeName + " " + WorkOrderDetail.FollowUpInstruction;
            // Only Frequency 3 reads monthly. A recurring order with a null recurrence model still
            // reads "Repeats weekly".
            textViewRecurrence.Text = WorkOrderDetail.IsRecurring ? "Repeats " + (WorkOrderDetail.WorkOrderRecurrence?.Frequency == 3 ? "monthly" : "weekly") : "Does not repeat";
            textViewPhotos.Text = "Photos: " + (WorkOrderDetail.Photos?.Count ?? 0);
            // Only the single latest note that the detail carries is shown; a null note reads "No
            // notes".
            textViewLastNote.Text = WorkOrderDetail.Note == null ? "No notes" : "Last note: " + WorkOrderDetail.Note.Note;
            // A new adapter is set on every load, so the rows always reflect the freshly loaded
            // list.
            listViewSubTasks.Adapter = new WorkOrderSubtaskAdapter(this, workOrderSubTasks);
        }

        /// <summary>
        /// An open sub-task is marked done and a done one open again.
        /// </summary>
        public async void ChangeSubTaskState(int subTaskId)
        {
            // Found in the list from the last load, so the toggle starts from the state that list
            // held.
            WorkOrderSubTask subTask = workOrderSubTasks.Find(x => x.Id == subTaskId);
            // Closed becomes Open, and any other state becomes Closed.
            SubTaskState state = subTask.State == SubTaskState.Closed ? SubTaskState.Open : SubTaskState.Closed;
            IsBusy = true;
            var response = await WorkOrderManager.ChangeWorkOrderSubTaskState(subTaskId, state);
            IsBusy = false;
            if (!response.IsSuccess)
            {
                ShowAlertDialog("Ok", "Something went wrong, please try again.");
                return;
            }
            // The toast follows the state just sent: Closed is reported as complete.
            ShowToast(state == SubTaskState.Closed ? "Subtask marked complete" : "Subtask marked incomplete", ToastLength.Short);
            // The screen is reloaded so the sub-task list and detail show the server's result.
            await LoadWorkOrderAsync();
        }

        /// <summary>
        /// The sub-task's text is changed in a popup; its unit stays.
        /// </summary>
        public void EditSubTask(int subTaskId)
        {
            WorkOrderSubTask subTask = workOrderSubTasks.Find(x => x.Id == subTaskId);
            // The popup is inflated without a parent because the dialog will host it.
            View popup = LayoutInflater.Inflate(Resource.Layout.edit_subtask_popup, null);
            EditText editTextSubTask = popup.FindViewById<EditText>(Resource.Id.editTextSubTask);
            editTextSubTask.Text = subTask.Task;
            // The inherited builder and alertDialog fields are used after CreateAlertDialog is
            // called; this dialog is then shown through alertDialog.
            CreateAlertDialog();
            builder.SetTitle("Edit sub-task");
            builder.SetView(popup);
            builder.SetPositiveButton("Save", async delegate
            {
                IsBusy = true;
                // The text is trimmed before saving. If the server sends a message it is shown as
                // is, unlike the create screen's cleaned message.
                var response = await WorkOrderManager.EditWorkOrderSubTask(subTaskId, subTask.UnitId, editTextSubTask.Text.Trim());
                IsBusy = false;
                if (!response.IsSuccess)
                {
                    ShowAlertDialog("Ok", string.IsNullOrEmpty(response.Message) ? "Something went wrong, please try again." : response.Message);
                    return;
                }
                ShowToast("Subtask updated", ToastLength.Short);
                await LoadWorkOrderAsync();
            });
            builder.SetNegativeButton("Cancel", delegate { });
            alertDialog = builder.Create();
            // Not cancelable, so only Save or Cancel closes the popup.
            alertDialog.SetCancelable(false);
            alertDialog.Show();
        }

        public void DeleteSubTask(int subTaskId)
        {
            // The same shared dialog fields are used for a yes/cancel confirmation before any
            // delete request is sent.
            CreateAlertDialog();
            builder.SetMessage("Are you sure you want to delete this sub-task?");
            builder.SetPositiveButton("Yes", async delegate
            {
                IsBusy = true;
                var response = await WorkOrderManager.DeleteWorkOrderSubTask(subTaskId);
                IsBusy = false;
                if (!response.IsSuccess)
                {
                    ShowAlertDialog("Ok", "Something went wrong, please try again.");
                    return;
                }
                ShowToast("Subtask deleted", ToastLength.Short);
                // After a delete the reload rebuilds the list, so the removed row disappears.
                await LoadWorkOrderAsync();
            });
            builder.SetNegativeButton("Cancel", delegate { });
            alertDialog = builder.Create();
            alertDialog.SetCancelable(false);
            alertDialog.Show();
        }

        private void ButtonNotes_Click(object sender, EventArgs e)
        {
            // Uses the default threshold of IsConcurrentClick, unlike the explicit 200 used on the
            // preview screen.
            if (Utils.IsConcurrentClick())
            {
                return;
            }
            Intent intent = new Intent(this, typeof(AddNotesActivity));
            Bundle bundle = new Bundle();
            // The bundle names this screen as the caller under PageKey and passes the id as an int
            // under WorkOrderIdKey.
            bundle.PutString(Helpers.AndroidConstants.PageKey, Helpers.AndroidConstants.DetailPageKey);
            bundle.PutInt(Helpers.AndroidConstants.WorkOrderIdKey, workOrderId);
            intent.PutExtras(bundle);
            StartActivity(intent);
        }

        private void ButtonLogs_Click(object sender, EventArgs e)
        {
            if (Utils.IsConcurrentClick())
            {
                return;
            }
            Intent intent = new Intent(this, typeof(WorkOrderDescriptionLogsActivity));
            // The id goes back out as a string under localWorkOrderIdKey, the same key and form
            // this screen reads.
            intent.PutExtra(Helpers.AndroidConstants.localWorkOrderIdKey, workOrderId.ToString());
            StartActivity(intent);
        }

        private void ButtonReportIssue_Click(object sender, EventArgs e)
        {
            // Ignored before the first successful load, since the mail screen is given the
            // serialized detail.
            if (Utils.IsConcurrentClick() || WorkOrderDetail == null)
            {
                return;
            }
            Intent intent = new Intent(this, typeof(SendMailActivity));
            // Passes false for IsSendEmailFromDirectory together with the detail as JSON.
            intent.PutExtra("IsSendEmailFromDirectory", false);
            intent.PutExtra("WorkOrderDetail", JsonConvert.SerializeObject(WorkOrderDetail));
            StartActivity(intent);
        }

        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            OnBackPressed();
        }
    }
}
