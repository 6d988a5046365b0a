/*
 * Shows a screen that lists activity log entries. On creation it inflates its layout and sets the
 * title from a string resource. It then binds a list of strings to the layout's ListView through a
 * WorkOrderActivityLogsAdapter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Graphics;
using Android.Opengl;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Renderscripts;
using AlertDialog = Android.App.AlertDialog;
using Android.Content.PM;
using WorkOrder.Model;
using Android.Webkit;
using Android.Media;
using Android.Locations;
using Android.Preferences;
using WorkOrder.Services.Util;
using WorkOrder.Services;
using WorkOrder.Services.Util.Threading;
using WorkOrder.Droid.Util;
using WorkOrder.Services.Interface;
using WorkOrder.Services.Interface.ResponseData;
using WorkOrder.Droid.Adapters;
using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// Locked to portrait, and with no launcher entry, so it is reached only by being started from
    /// within the app.
    /// </summary>
    [Activity(Label = "WorkOrderActivityLogsActivity", Theme = "@style/AppTheme.NoActionBar", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class WorkOrderActivityLogsActivity : BaseActivity
    {
        ListView ListViewLogs;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Must run before FindViewById below, which finds no view until this layout is
            // inflated.
            SetContentView(Resource.Layout.work_order_activity_logs);
            Title = this.Resources.GetString(Resource.String.LOG_ACTIVITIES);

            List<string> test = new List<string>();
            test.Add("test");
            test.Add("test");
            test.Add("test");
            test.Add("test");

            ListViewLogs = FindViewById<ListView>(Resource.Id.listViewWorkOrderActivityLogs);
            WorkOrderActivityLogsAdapter adapter = new WorkOrderActivityLogsAdapter(test);
            // The ListView draws its rows from this adapter, built over the list above.
            ListViewLogs.Adapter = adapter;
        }
    }
}
