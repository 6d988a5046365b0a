/*
 * Fetches a work order's activity log from the server and shows it as a list, with separate panels
 * for no connection, a failed request and an empty result. OnCreate reads the work order id from
 * the launching intent and binds the views. OnResume loads the log and then attaches the
 * retry-button and toolbar handlers, which OnPause detaches again, so each resume leaves one
 * handler per event. GetWorkOrderLog turns each log entry into display rows and gives them to the
 * list adapter; both retry buttons reuse it.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Android.Views;
using AndroidX.AppCompat.Widget;
using WorkOrder.Models;
using WorkOrder.Droid.Adapters;
using Android.Text;
using Android.Text.Style;
using WorkOrder.Services;
using System.Threading.Tasks;
using Android.Bluetooth;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A clickable text span that passes taps to the Click delegate; when Click is null a tap does
    /// nothing.
    /// </summary>
    public class CustomSpnable : ClickableSpan
    {
        private bool isUnderline;
        public Action<Android.Views.View> Click;
        /// <summary>
        /// The base styling is applied first, then underlining is overridden by isUnderline, which
        /// defaults to false.
        /// </summary>
        public override void UpdateDrawState(TextPaint  ds)
        {
            base.UpdateDrawState(ds);
            ds.UnderlineText = isUnderline;
        }
        public override void OnClick(Android.Views.View widget)
        {
            Click?.Invoke(widget);
        }
    }
    [Activity(Label = "WorkOrderDescriptionLogsActivity", Theme = "@style/AppTheme.NoActionBar", MainLauncher = false, ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class WorkOrderDescriptionLogsActivity : BaseActivity
    {
        ListView ListViewLogs;
        string WorkOrderId;
        /// <summary>
        /// Holds the raw entries from the last successful fetch; the rows on screen are built
        /// separately in GetWorkOrderLog.
        /// </summary>
        List<WorkOrderLog> DescriptionLogList = new List<WorkOrderLog>();
        Toolbar toolbar;
        TextView TextViewNoRecordsFound;
        View NoInternetConnectionIncludedLayout;
        Button NoInternetTryAgainButton;
        Button SomethingWentWrongTryAgainButton;
        View SomethingWentWrongIncludedLayout;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_workOrderCommentsLog);

            var WorkOrderIdIntent = Intent;
            // The id arrives as a string and is converted with Convert.ToInt32 at load time: null
            // becomes 0, and non-numeric text throws inside the loader's try block.
            WorkOrderId = WorkOrderIdIntent.GetStringExtra("localWorkOrderId");



            //assign
            ListViewLogs = FindViewById<ListView>(Resource.Id.ListViewCommentsLog);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbarNotifications);
            TextViewNoRecordsFound = FindViewById<TextView>(Resource.Id.TxtViewNoRecordsFound);
            NoInternetConnectionIncludedLayout = FindViewById<View>(Resource.Id.NoInternetConnectionLayout);
            // Each retry button is looked up inside its included panel, so each panel layout must
            // contain that button id.
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.TryAgainButtonNoInternet);
            SomethingWentWrongIncludedLayout = FindViewById<View>(Resource.Id.SomethingWentWrongLayout);
            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.TryAgainButtonSomethingWentWrong);
            

            SetSupportActionBar(toolbar);
        }

        protected async override void OnResume()
        {
            base.OnResume();
            // The load is awaited before the handlers are attached, so the retry buttons and
            // toolbar navigation do not respond until the first load ends.
            await GetWorkOrderLog();
            SomethingWentWrongTryAgainButton.Click += SomethingWentWrongTryAgainButton_Click;
            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
        }

        

        private async void SomethingWentWrongTryAgainButton_Click(object sender, EventArgs e)
        {
           
            // The error panel is hidden before the reload; if the reload fails, it is shown again.
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            await GetWorkOrderLog();

        }
        private async void NoInternetTryAgainButton_Click(object sender, EventArgs e)
        {
            // While still offline, the busy indicator flashes for half a second as feedback and
            // the no-connection panel stays visible.
            if (!CheckInternetConnection())
            {
                IsBusy = true;
                await Task.Delay(500);
                IsBusy = false;
                return;
            }
            await GetWorkOrderLog();            
                // The panel is hidden only after the reload finishes, so it stays on screen while
                // loading.
                NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;

        }

        protected override void OnPause()
        {
            base.OnPause();
            // Mirrors the attachments in OnResume; without this, every resume would add another
            // handler and one tap would trigger several reloads.
            NoInternetTryAgainButton.Click -= NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click -= SomethingWentWrongTryAgainButton_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
        }



        private void Toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            OnBackPressed();
        }

        public override void OnBackPressed()
        {
            this.Finish();
            base.OnBackPressed();
        }

        private async Task GetWorkOrderLog()
        {
            // Every exit path clears the busy flag: the offline return, the point after the
            // request, and the catch block.
            IsBusy = true;
            if (!CheckInternetConnection())
            {
                IsBusy = false;
                NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                return;
            }
            try
            {
                IRestResult<List<WorkOrderLog>> activityResult = await WorkOrderManager.GetWorkOrderActivityLog(Convert.ToInt32(WorkOrderId));
                IsBusy = false;
                // Any unsuccessful result shows the same error panel; the 500 branch and other
                // status codes end the same way.
                if (!activityResult.IsSuccess)
                {
                    if (activityResult.StatusCode == 500)
                    {
                        IsBusy = false;
                        SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                        return;
                    }
                    SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                    return;
                }

                DescriptionLogList = activityResult.Data;

                List<CompleteActivityLogItem> TempList = new List<CompleteActivityLogItem>();
                // Flattens entries into rows: an entry with no details gives one row with its own
                // HtmlText, and an entry with details gives one row per detail, sharing the
                // entry's id, author and times. For example, entries with 0 and 3 details give 1 +
                // 3 = 4 rows. A null Data or ActivityDetails throws and ends in the catch block.
                foreach (WorkOrderLog item in activityResult.Data)
                {
                    if (item.ActivityDetails.Count == 0)
                    {
                        CompleteActivityLogItem typeHtmlobj = new CompleteActivityLogItem
                        {
                            CreatedByName = item.CreatedByName,
                            CreatedOn = item.CreatedOn,
                            CurrentDateTime = item.CurrentDateTime,
                            Id = item.Id,
                            HtmlText = item.HtmlText
                        };
                        TempList.Add(typeHtmlobj);
                        continue;
                    }
                    
                    foreach (var subItem in item.ActivityDetails)
                    {
                        CompleteActivityLogItem typeDetailsobj = new CompleteActivityLogItem
                        {
                            CreatedByName = item.CreatedByName,
                            CreatedOn = item.CreatedOn,
                            CurrentDateTime = item.CurrentDateTime,
                            Id = item.Id,
                            HtmlText = subItem.HtmlText
                        };
                        TempList.Add(typeDetailsobj);
                    }
                }                    
                // An empty result shows the no-records text, but the adapter is still replaced, so
                // rows from an earlier load are cleared.
                if (TempList.Count == 0)
                {
                    TextViewNoRecordsFound.Visibility = ViewStates.Visible;
                    ListViewLogs.Visibility = ViewStates.Gone;
                }
                else
                {
                    TextViewNoRecordsFound.Visibility = ViewStates.Gone;
                    ListViewLogs.Visibility = ViewStates.Visible;
                }
                WorkOrderDescriptionLogsAdapter myAdapter = new WorkOrderDescriptionLogsAdapter(TempList, this);
                ListViewLogs.Adapter = myAdapter;
            }
            catch (Exception ex)
            {
                // Only the busy flag is reset here: no panel is shown, and whatever the list
                // showed before stays visible.
                IsBusy = false;
            }
        }
    }
}
