using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Adapters;
using WorkOrder.Models;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The notifications tab: the active notifications, 25 a page, through NotificationListAdapter,
    /// which opens, marks as read and deletes them. After each change the list and the badge are
    /// loaded again.
    /// </summary>
    public class NotificationFragment : AndroidX.Fragment.App.Fragment, AbsListView.IOnScrollListener
    {
        WorkOrderActivity activity;
        ListView listViewNotifications;
        TextView textViewNoNotifications;
        NotificationListAdapter adapter;
        List<NotificationApiModel> notificationList = new List<NotificationApiModel>();
        int totalNotificationCount;
        int lastItem;

        /// <summary>
        /// Each request fetches at most 25 notifications.
        /// </summary>
        const int notificationPageSize = 25;

        public NotificationFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_notification, null);
            listViewNotifications = view.FindViewById<ListView>(Resource.Id.listViewNotifications);
            textViewNoNotifications = view.FindViewById<TextView>(Resource.Id.textViewNoNotifications);

            listViewNotifications.SetOnScrollListener(this);

            adapter = new NotificationListAdapter(notificationList, activity, activity);
            listViewNotifications.Adapter = adapter;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            activity.Title = "Notifications";

            NotificationListAdapter.UpdateNotificationList += NotificationListAdapter_UpdateNotificationList;

            // Coming back from an opened notification shows it as read.
            LoadNotifications();
        }

        public override void OnPause()
        {
            base.OnPause();

            NotificationListAdapter.UpdateNotificationList -= NotificationListAdapter_UpdateNotificationList;
        }

        void NotificationListAdapter_UpdateNotificationList(object sender, EventArgs e)
        {
            LoadNotifications();
        }

        /// <summary>
        /// Loads the first page again, then the badge count.
        /// </summary>
        async void LoadNotifications()
        {
            lastItem = 0;
            notificationList.Clear();

            if (await LoadNotificationPageAsync())
            {
                await activity.GetNotificationCountAsync();
            }
        }

        /// <summary>
        /// Appends the page that starts after the loaded notifications. False when it could not
        /// load, after the no-internet or error view has been shown.
        /// </summary>
        async Task<bool> LoadNotificationPageAsync()
        {
            activity.IsBusy = true;

            bool result = await activity.CheckInternetConnectionAndSwitchScreen();

            if (result)
            {
                activity.IsBusy = false;
                return false;
            }

            var countResponse = await activity.NotificationManager.GetTotalNotificationCount();

            var response = await activity.NotificationManager.GetActiveNotificationList(notificationPageSize, notificationList.Count);

            activity.IsBusy = false;

            if (!response.IsSuccess || !countResponse.IsSuccess)
            {
                activity.ShowSomethingWentWrongScreen();
                return false;
            }

            totalNotificationCount = Convert.ToInt32(countResponse.Data);
            notificationList.AddRange(response.Data);
            adapter.NotifyDataSetChanged();

            // The empty text is shown only when there is no notification at all.
            if (notificationList.Count == 0)
            {
                textViewNoNotifications.Visibility = ViewStates.Visible;
                listViewNotifications.Visibility = ViewStates.Gone;
            }
            else
            {
                textViewNoNotifications.Visibility = ViewStates.Gone;
                listViewNotifications.Visibility = ViewStates.Visible;
            }
            return true;
        }

        public async void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            // OnScroll fires repeatedly. Calls are ignored unless the last visible position has
            // moved.
            if (lastItem == firstVisibleItem + visibleItemCount)
                return;

            lastItem = firstVisibleItem + visibleItemCount;

            // The next page is asked for at the bottom of the list while more remain.
            if (lastItem == totalItemCount && notificationList.Count != 0 && notificationList.Count < totalNotificationCount)
            {
                await LoadNotificationPageAsync();
            }
        }

        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
        }
    }
}
