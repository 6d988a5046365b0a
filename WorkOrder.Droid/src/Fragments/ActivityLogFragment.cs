/*
 * Shows a paged activity log in a ListView, grouped under date headings. OnResume clears all state
 * and starts the first load. That load fetches the server's total count and the first page, then
 * builds the adapter and attaches it. When the user scrolls to the bottom, the next page is
 * requested from the offset of rows already received. Each page is appended to workOrderLogs, and
 * the flat header-and-row list that the adapter shares is rebuilt. The first load must succeed
 * before paging can work, because only that load creates the adapter.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Google.Android.Flexbox;
using WorkOrder.Droid.Activities;
using AndroidX.Fragment.App;
using WorkOrder.Droid.Helpers.Exceptions;
using WorkOrder.Services;
using WorkOrder.Managers;
using WorkOrder.Models.ServerResponses;
using WorkOrder.ViewModels.FilterPanel;
using WorkOrder.Models;
using System.Threading.Tasks;
using WorkOrder.Models.Props.FilterPanel;
using WorkOrder.Helpers;
using WorkOrder.Droid.Helpers;
using WorkOrder.Droid.Adapters;
using Android.Graphics;
using WorkOrder.Helpers.Extentions;
using System.Linq;

namespace WorkOrder.Droid.Fragments
{
    public class ActivityLogFragment : AndroidX.Fragment.App.Fragment, global::Android.Widget.AbsListView.IOnScrollListener
    {

        /// <summary>
        /// Total log count reported by the server; paging stops once workOrderLogs holds that many
        /// entries.
        /// </summary>
        int countActivityLogData;
        public List<ActivityLogModel> workOrderLogs = new List<ActivityLogModel>();
        WorkOrderActivity activity;

        List<ActivityLogData> testData;
        List<ActivityLogHeader> testHeader;
        /// <summary>
        /// Flat list that the adapter reads, where each date header string is followed by the
        /// ActivityLogModel rows for that date. The adapter holds this same list, so it is changed
        /// in place and the change is then announced with NotifyDataSetChanged.
        /// </summary>
        List<Object> data = new List<Object>();
        List<String> headers = new List<string>();

        ListView listViewHeader;
        ListView listViewContents;
        SeparatedListAdapter separatedListAdapter;
        /// <summary>
        /// Sum of the first visible index and the visible count from the last scroll event that was
        /// handled, used to skip repeated callbacks at the same position.
        /// </summary>
        int lastItem;
        /// <summary>
        /// Number of raw rows received from the server before filtering; this value, not
        /// workOrderLogs.Count, becomes the next page offset.
        /// </summary>
        int serverLoadedCount;
        private Dictionary<string, List<ActivityLogModel>> tableItem = new Dictionary<string, List<ActivityLogModel>>();
        public string dateFormat = "dd MMM yyyy";


        public ActivityLogFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }

        private int _pageSize = 25;
        private int _offset;
        private string[] notes = {"Xyz",
            "Abc",
            "Pqrs",
            "Defg"
        };
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.activityLogFragment, null);
            listViewContents = view.FindViewById<ListView>(Resource.Id.listView);
            // The fragment itself receives the scroll events, and OnScroll uses them to drive
            // paging.
            listViewContents.SetOnScrollListener(this);
            return view;
        }



        public override void OnResume()
        {
            base.OnResume();
            // Resetting here means every resume reloads from the first page instead of appending
            // to an earlier list.
            this._offset = 0;
            serverLoadedCount = 0;
            data.Clear();
            workOrderLogs.Clear();
            headers.Clear();
            CallAPIAsync();

        }


        /// <summary>
        /// Declared async void so OnResume can start the load without awaiting it; exceptions
        /// thrown inside are not returned to the caller.
        /// </summary>
        public async void CallAPIAsync()
        {
            await LoadActivityLogData();
        }
        public async Task LoadActivityLogDataAfterPagination()
        {
            // When the check returns true, the method stops without fetching anything.
            bool internet = await activity.CheckInternetConnectionAndSwitchScreen();
            if (internet == true)
            {
                return;
            }
            var activityLogManager = new ActivityLogManager();

            IRestResult<List<ActivityLogModel>> activityResult =
                await activityLogManager.GetActivityLog(this._offset, this._pageSize);
            IRestResult<List<ActivityLogModel>> activityLogResult = activityResult;

            activity.IsBusy = false;

            if (!activityLogResult.IsSuccess)
            {
                activity.ShowSomethingWentWrongScreen();
                return;
            }

            // The flat list is rebuilt from all of workOrderLogs, so earlier pages are regrouped
            // together with the new one.
            data.Clear();
            headers.Clear();
            // Keeps Insert, Delete and Update actions, plus any other action that has a non-empty
            // NewValue or OldValue.
            List<ActivityLogModel> activityLogModels = activityLogResult.Data.Where(x => (x.ActionTypeName == "Insert" || x.ActionTypeName == "Delete" || x.ActionTypeName == "Update" || !(string.IsNullOrEmpty(x.NewValue) && string.IsNullOrEmpty(x.OldValue)))).ToList();
            workOrderLogs.AddRange(activityLogModels);
            // Counts unfiltered rows so the offset follows the server's paging. For example, a
            // page of 25 with 3 rows filtered out adds 22 logs but moves the offset to 25.
            serverLoadedCount += activityLogResult.Data.Count;
            // Date keys are CreatedOn converted to the preferred time zone and formatted with
            // dateFormat, listed in order of first appearance in workOrderLogs.
            headers = workOrderLogs.Select(x => DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(x.CreatedOn, SharedPreferences.Instance.Timezone).Date.ToString(dateFormat)).Distinct().ToList();

            int size = headers.Count;
            for (int i = 0; i < size; ++i)
            {
                data.Add(headers[i]);
                data.AddRange(workOrderLogs.FindAll(x => DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(x.CreatedOn, SharedPreferences.Instance.Timezone).Date.ToString(dateFormat).Equals(headers[i])));
            }
            // Relies on the adapter created by LoadActivityLogData.
            separatedListAdapter.NotifyDataSetChanged();

        }
        public async Task LoadActivityLogData()
        {
            var activityLogManager = new ActivityLogManager();
            activity.IsBusy = true;

            bool internet = await activity.CheckInternetConnectionAndSwitchScreen();
            if (internet == true)
            {
                activity.IsBusy = false;
                return;
            }

            // Both the total count and the first page must succeed; if either fails, the error
            // screen is shown.
            IRestResult<int> countResult = await activityLogManager.GetTotalActivityLogCount();

            IRestResult<List<ActivityLogModel>> activityResult =
                await activityLogManager.GetActivityLog(this._offset, this._pageSize);
            IRestResult<List<ActivityLogModel>> activityLogResult = activityResult;


            if (!activityLogResult.IsSuccess || !countResult.IsSuccess)
            {
                activity.IsBusy = false;
                activity.ShowSomethingWentWrongScreen();
                return;
            }

            List<ActivityLogModel> activityLogModels = activityLogResult.Data.Where(x => (x.ActionTypeName == "Insert" || x.ActionTypeName == "Delete" || x.ActionTypeName == "Update" || !(string.IsNullOrEmpty(x.NewValue) && string.IsNullOrEmpty(x.OldValue)))).ToList();
            workOrderLogs.AddRange(activityLogModels);
            serverLoadedCount += activityLogResult.Data.Count;
            this.countActivityLogData = countResult.Data;
            headers = workOrderLogs.Select(x => DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(x.CreatedOn, SharedPreferences.Instance.Timezone).Date.ToString(dateFormat)).Distinct().ToList();

            int size = headers.Count;
            for (int i = 0; i < size; ++i)
            {
                data.Add(headers[i]);
                data.AddRange(workOrderLogs.FindAll(x => DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(x.CreatedOn, SharedPreferences.Instance.Timezone).Date.ToString(dateFormat).Equals(headers[i])));
            }
            activity.IsBusy = false;
            // A new adapter is made on every first load, wrapping the same data list that later
            // pages change.
            separatedListAdapter = new SeparatedListAdapter(activity, activity, data);
            listViewContents.Adapter = separatedListAdapter;
            separatedListAdapter.NotifyDataSetChanged();

        }

        public async void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            // Exceptions are caught here so none escape this async void handler.
            try
            {
                // The scroll callback fires often; without this check the same position could
                // request the same page more than once.
                if (lastItem == (firstVisibleItem + visibleItemCount))
                    return;

                lastItem = firstVisibleItem + visibleItemCount;
                var maxIndex = serverLoadedCount;


                // Loads the next page only when three things hold: the last visible index reaches
                // the end of the list, fewer logs are held than the server total, and at least one
                // page has already been received.
                if (lastItem == (totalItemCount) && workOrderLogs.Count < countActivityLogData && maxIndex != 0)
                {
                    this._offset = (int)maxIndex;
                    await this.LoadActivityLogDataAfterPagination();
                }

            }
            catch (Exception ex)
            {

            }

        }
        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
        }
    }

}
