/*
 * Hosts a bottom navigation bar of five tabs (activity log, directory, work orders, notifications,
 * menu), and swaps each tab's fragment into one container. On the work order tab it fetches two
 * lists, assigned-to-me and assigned-to-all, using one shared filter request. It appends pages of
 * 25 when the list fragments raise load-more events, and returns the combined lists through static
 * pagination events. The search view, the filter dialog and the clear-filter menu item each change
 * the shared filter fields and trigger a full reload. Offline checks and failed requests replace
 * the container with error fragments. Initialize must run before OnResume, which attaches handlers
 * to the views it finds; OnPause detaches them again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.Fragment.App;
using WorkOrder.Constants;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Adapters;
using WorkOrder.Droid.Fragments;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// Implements the scroll, search close, click and expandable-list callbacks itself, so the
    /// search view and the filter dialog's list register this activity as their listener; the two
    /// scroll callbacks are empty.
    /// </summary>
    [Activity(Label = "Work Order", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class WorkOrderActivity : BaseActivity, AbsListView.IOnScrollListener, SearchView.IOnCloseListener, View.IOnClickListener, ExpandableListView.IOnGroupClickListener, ExpandableListView.IOnChildClickListener, ExpandableListView.IOnGroupExpandListener
    {

        #region Data Members

        /// <summary>
        /// Id of the currently highlighted bottom tab. It starts as the work order tab, which is
        /// why the first OnResume loads work orders. Clicked tab ids are compared against it so
        /// that re-selecting the same tab does nothing.
        /// </summary>
        public int LastSelectedTabID = Resource.Id.linearLayout_workorder;

        List<string> category = new List<string>();

        /// <summary>
        /// Active filter selections, sent with every full reload and every load-more request.
        /// FilterApplyButton_Click replaces them with the dialog's selections and ResetFilterData
        /// replaces them with empty lists. GetFilterData hands them to the adapter so the dialog
        /// shows what is applied.
        /// </summary>
        List<AppConstants.WorkOrderStatus> workOrderListStatusFilter = new List<AppConstants.WorkOrderStatus>();
        List<AppConstants.WorkOrderPriority> workOrderListPriorityFilter = new List<AppConstants.WorkOrderPriority>();
        List<int?> workOrderCategoryIdFilter = new List<int?>();
        List<int?> workOrderFacilityIdFilter = new List<int?>();
        List<int?> workOrderUnitIdFilter = new List<int?>();
        List<string> workOrderAssigneeIdFilter = new List<string>();
        List<string> workOrderCreatedByIdFilter = new List<string>();

        public int LandingPageCurrentOpenedTab { get; set; }

        public LinearLayout lnrNavigationDirectory;

        public LinearLayout lnrNavigationNotification;

        public ImageView imgDirectory;

        public ImageView imgNotification;

        public TextView txtDirectory;

        public TextView txtNotification;

        public TextView notificationBadge;

        public static EventHandler EventCheckNoRecordFound;

        /// <summary>
        /// Start offset for full reloads. In this file only ResetFilterData sets it, back to 0;
        /// load-more requests take their offset from the fragment's event instead.
        /// </summary>
        public int listStartIndex = 0;

        public ActivityLogFragment ActivityLogFragment;

        public DirectoryFragment DirectoryFragment;

        public WorkOrderActivityFragment WorkOrderFragment;

        public NotificationFragment NotificationFragment;

        public MenuFragment MenuFragment;

        /// <summary>
        /// These events are static, so subscribers are not tied to one activity instance. The two
        /// pagination events are raised after a load-more page is appended, and they carry the
        /// whole accumulated list, not just the new page.
        /// </summary>
        internal static event EventHandler<List<WorkOrderApiModel>> UpdateBothWorkOrderListOnViewHandler;

        internal static event EventHandler<List<WorkOrderList>> UpdateAssignedToAllWorkOrderOnPaginationHandler;

        internal static event EventHandler<List<WorkOrderList>> UpdateAssignedToMeWorkOrderOnPaginationHandler;

        /// <summary>
        /// Latest full-reload result for each list. Load-more pages are appended to its Data, so
        /// after a reload plus two full pages of 25 it holds up to 75 items.
        /// </summary>
        public WorkOrderApiModel WorkOrderAssignedToMeList;

        public WorkOrderApiModel WorkOrderAssignedToAllList;

        SearchView SearchView;

        AndroidX.Fragment.App.FragmentTransaction fragmentTransaction;

        IMenu MenuWorkOrderActivity;

        LinearLayout lnrNavigationActivityLog;

        LinearLayout lnrNavigationWorkOrder;

        LinearLayout lnrNavigationMenu;

        ImageView imgActivityLog;

        ImageView imgWorkorder;

        ImageView imgMenu;

        TextView txtActivityLog;

        TextView txtWorkorder;

        TextView txtMenu;

        ExpandableListView expandableListView;

        AndroidX.AppCompat.App.AlertDialog filterAlertDialog;

        WorkOrderFiltersExpandableListAdapter workOrderFiltersExpandableListAdapter;

        View dialogViewFilterPopup;

        View NoInternetConnectionIncludedLayout;

        Button NoInternetTryAgainButton;

        Button SomethingWentWrongTryAgainButton;

        View SomethingWentWrongIncludedLayout;

        bool executed = false;

        WorkOrderFilterListModel selectedFacility;

        ListView createdListView;

        /// <summary>
        /// Page size shared by full reloads and load-more requests.
        /// </summary>
        const int listPaginationLimit = 25;

        /// <summary>
        /// Search text sent with every full reload; cleared after each successful full reload, so
        /// a later filter apply does not reuse an old query.
        /// </summary>
        string workOrderSearchFilterKey;

        /// <summary>
        /// Search text of the last successful full reload, sent with each load-more page request.
        /// </summary>
        string workOrderLoadMoreFilterKey;

        /// <summary>
        /// Group of the filter list that OnGroupExpand treats as the open one; starts at 0.
        /// </summary>
        int lastFilterExpandedGroupPosition;

        #endregion Data Members

        #region Override Methods

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CropImageServiceAndroid.Initialize(this);
            SetContentView(Resource.Layout.activity_work_order);

            // Initialize looks views up with FindViewById, so it has to run after SetContentView
            // has inflated the layout.
            Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            SharedPreferences.IsExecuted = false;

            // Events attached
            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;

            // attaching event on load more data
            WorkOrderAssignedToMeFragment.LoadMoreAssignedToMeWorkOrderHandler += WorkOrderFragment_UpdateOnScrollWorkOrderList;
            // The list fragments raise these static events with the start index of the next page.
            // Subscribing here and unsubscribing in OnPause keeps one handler per visible instance
            // and stops the static events from holding on to a paused activity.
            WorkOrderAssignedToAllFragment.LoadMoreAssignedToAllWorkOrderHandler += AllWorkOrderFragment_UpdateOnScrollAllWorkOrderList;
            NoInternetActivity.WorkOrderTryAgainEvent += NoInternetActivity_WorkOrderTryAgainEvent;
            // Every tab button shares one click handler, which tells the tabs apart by the
            // sender's id.
            lnrNavigationActivityLog.Click += LinearLayoutNavigation_Click;
            lnrNavigationDirectory.Click += LinearLayoutNavigation_Click;
            lnrNavigationWorkOrder.Click += LinearLayoutNavigation_Click;
            lnrNavigationNotification.Click += LinearLayoutNavigation_Click;
            lnrNavigationMenu.Click += LinearLayoutNavigation_Click;
      
            // Every resume on the work order tab refetches the profile, both lists and the
            // notification count; on other tabs the current fragment is left as it is.
            if (LastSelectedTabID == Resource.Id.linearLayout_workorder)
            {
                GetProfileDetailWorkOrdersAndNotificationCount();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Each subscription made in OnResume is removed here with the same handler, so
            // repeated pause and resume cycles do not stack duplicate handlers.
            NoInternetTryAgainButton.Click -= NoInternetTryAgainButton_Click;

            // detaching event on load more data
            WorkOrderAssignedToMeFragment.LoadMoreAssignedToMeWorkOrderHandler -= WorkOrderFragment_UpdateOnScrollWorkOrderList;
            WorkOrderAssignedToAllFragment.LoadMoreAssignedToAllWorkOrderHandler -= AllWorkOrderFragment_UpdateOnScrollAllWorkOrderList;
            NoInternetActivity.WorkOrderTryAgainEvent -= NoInternetActivity_WorkOrderTryAgainEvent;
            lnrNavigationActivityLog.Click -= LinearLayoutNavigation_Click;
            lnrNavigationDirectory.Click -= LinearLayoutNavigation_Click;
            lnrNavigationWorkOrder.Click -= LinearLayoutNavigation_Click;
            lnrNavigationNotification.Click -= LinearLayoutNavigation_Click;
            lnrNavigationMenu.Click -= LinearLayoutNavigation_Click;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Forwards the result to whichever fragment is in the container, passing the fixed
            // value 102 as its result code whatever resultCode was; base.OnActivityResult is not
            // called.
            var ChildActivity = SupportFragmentManager.FindFragmentById(Resource.Id.frameLayout_Container);
            ChildActivity.OnActivityResult(requestCode, 102, data);
        }
       
        #endregion Override Methods

        #region Methods

        /// <summary>
        /// Method to initialize view components
        /// </summary>
        void Initialize()
        {
            // Setting components of layouts
            lnrNavigationActivityLog = FindViewById<LinearLayout>(Resource.Id.linearLayout_activityLog);
            lnrNavigationDirectory = FindViewById<LinearLayout>(Resource.Id.linearLayout_directory);
            lnrNavigationWorkOrder = FindViewById<LinearLayout>(Resource.Id.linearLayout_workorder);
            lnrNavigationNotification = FindViewById<LinearLayout>(Resource.Id.linearLayout_notification);
            lnrNavigationMenu = FindViewById<LinearLayout>(Resource.Id.linearLayout_menu);

            imgActivityLog = FindViewById<ImageView>(Resource.Id.imageView_activityLog);
            imgDirectory = FindViewById<ImageView>(Resource.Id.imageView_directory);
            imgWorkorder = FindViewById<ImageView>(Resource.Id.imageView_work);
            imgNotification = FindViewById<ImageView>(Resource.Id.imageView_notification);
            imgMenu = FindViewById<ImageView>(Resource.Id.imageView_menu);
            notificationBadge = FindViewById<TextView>(Resource.Id.workorderNotificationBadge);

            txtActivityLog = FindViewById<TextView>(Resource.Id.textView_activityLog);
            txtDirectory = FindViewById<TextView>(Resource.Id.textView_directory);
            txtWorkorder = FindViewById<TextView>(Resource.Id.textView_work);
            txtNotification = FindViewById<TextView>(Resource.Id.textView_notification);
            txtMenu = FindViewById<TextView>(Resource.Id.textView_menu);

            //initializing NoInternet error layout items
            NoInternetConnectionIncludedLayout = FindViewById<View>(Resource.Id.layout_NoInternetConnection);
            // Both error layouts contain a button with the id button_tryAgain, so each button is
            // looked up inside its own included layout rather than on the activity.
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.button_tryAgain);

            //initializing SomeThingWentWrong error layout items
            SomethingWentWrongIncludedLayout = FindViewById<View>(Resource.Id.layout_WorkOrder_somethingWentWrong);
            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.button_tryAgain);
        }

        /// <summary>
        /// Method to redirect on workorder tab
        /// </summary>
        async void NoInternetActivity_WorkOrderTryAgainEvent(object sender, EventArgs e)
        {
            IsBusy = true;
            //setting delay to make callback methods work in sequence
            await Task.Delay(100);
            // Reloads both lists; the keyboard is hidden only after the reload has finished.
            await GetWorkOrderListAsync();
            //hiding keyboard
            HideKeyboard();
        }

        /// <summary>
        /// Method to get profile details
        /// </summary>
        async Task GetProfileDetailAsync()
        {
            // Sets IsBusy before the request. On failure it returns with IsBusy still set;
            // GetWorkOrderListAsync, which runs next in
            // GetProfileDetailWorkOrdersAndNotificationCount, clears it.
            IsBusy = true;

            var response = await LoginManager.GetProfile
                                (SharedPreferences.Instance.NameId);

            // A failed profile response keeps the previously stored timezone.
            if (!response.IsSuccess)
                return;

            //init timezone
            SharedPreferences.Instance.Timezone = response.Data.TimeZoneOffset;
        }

        /// <summary>
        /// Method to get list of workorders
        /// </summary>
        async Task GetWorkOrderListAsync()
        {
            // Rebuilds both lists from offset listStartIndex with the current search text and
            // filters, then puts a new WorkOrderActivityFragment holding the results into the
            // container.
            if (!IsBusy)
            {
                IsBusy = true;
            }

            // A true result means offline: the container already shows
            // NoInternetConnectionFragment, so no request is sent.
            bool result = await CheckInternetConnectionAndSwitchScreen();

            if (result)
            {
                IsBusy = false;
                return;
            }

            // The same request object, holding the shared filter list instances, is sent for both
            // lists, so both come back filtered alike.
            var request = new WorkOrderFilterModel()
            {
                Start = listStartIndex,
                Limit = listPaginationLimit,
                CompanyId = Convert.ToInt32(SharedPreferences.CompanyId),
                FilterKey = workOrderSearchFilterKey,
                StatusIds = workOrderListStatusFilter,
                PriorityIds = workOrderListPriorityFilter,
                WorkOrderCategoryIds = workOrderCategoryIdFilter,
                FacilityIds = workOrderFacilityIdFilter,
                AssigneeIds = workOrderAssigneeIdFilter,
                UnitIds = workOrderUnitIdFilter,
                CreatorIds = workOrderCreatedByIdFilter
            };

            //Getting list of workorders assigned to me 
            var responseForAssignedToMe = await WorkOrderManager.GetWorkOrderListAssignedToMe(request);

            //Getting list of workorders assigned to all 
            var response = await WorkOrderManager.GetWorkOrderListAssignedToAll(request);

            // The two requests run one after the other. If either fails, neither stored list is
            // replaced and the error fragment takes the container.
            IsBusy = false;

            if (!response.IsSuccess || !responseForAssignedToMe.IsSuccess)
            {
                ShowSomethingWentWrongScreen();
                return;
            }

            WorkOrderAssignedToMeList = responseForAssignedToMe?.Data;
            WorkOrderAssignedToAllList = response?.Data;
            IsBusy = false;

            // A new fragment is built from the fresh lists on every reload; the existing one is
            // not updated.
            fragmentTransaction = SupportFragmentManager.BeginTransaction();
            WorkOrderFragment = new WorkOrderActivityFragment(this, WorkOrderAssignedToMeList, WorkOrderAssignedToAllList);
            fragmentTransaction.Replace(Resource.Id.frameLayout_Container, WorkOrderFragment);
            fragmentTransaction.Commit();

            // Order matters here: the query just used becomes the load-more key, so later pages
            // match this result, and only then is the search key cleared. Example: submitting pump
            // sends FilterKey pump, load-more pages also send pump, and a later filter apply sends
            // an empty key.
            workOrderLoadMoreFilterKey = request.FilterKey;
            workOrderSearchFilterKey = "";
        }

        /// <summary>
        /// Method to get active notification count
        /// </summary>
        public async Task GetNotificationCountAsync()
        {
            // When the request fails the badge is not touched and keeps its previous text.
            var response = await NotificationManager.GetActiveNotificationCount();
            if (!response.IsSuccess)
            {
                return;
            }
            string active = response.Data;
            // Convert.ToInt32 turns a null string into 0. Any count of 0 or more shows the badge:
            // 7 shows 7, 0 shows 0, and 100 or 250 show 99+. A negative value leaves the badge as
            // it was.
            int notificationCount = Convert.ToInt32(active);
            if (notificationCount >= 0)
            {
                notificationBadge.Visibility = ViewStates.Visible;
                if (notificationCount >= 100)
                {
                    notificationBadge.Text = "99+";
                }
                else
                {
                    notificationBadge.Text = notificationCount.ToString();
                }
            }
        }

        /// <summary>
        /// Method to get list on pagination
        /// </summary>
        async void AllWorkOrderFragment_UpdateOnScrollAllWorkOrderList(object sender, int e)
        {
            // e is the start index sent by the assigned-to-all fragment. When offline, the method
            // stops before any request. Otherwise the next page is appended and the whole list is
            // pushed back through the pagination event.
            bool result = await CheckInternetConnectionAndSwitchScreen();
            if (result)
            {
                return;
            }
            await AssignedToAllListLoadMore(e);
            // Raised after AssignedToAllListLoadMore returns even when the page request failed; in
            // that case the list is unchanged.
            UpdateAssignedToAllWorkOrderOnPaginationHandler?.Invoke(sender, WorkOrderAssignedToAllList.Data);
        }

        async void WorkOrderFragment_UpdateOnScrollWorkOrderList(object sender, int e)
        {
            // Same flow as the assigned-to-all handler, for the assigned-to-me list and its own
            // pagination event.
            bool result = await CheckInternetConnectionAndSwitchScreen();
            if (result)
            {
                return;
            }
            await AssignedToMeListLoadMore(e);
            UpdateAssignedToMeWorkOrderOnPaginationHandler?.Invoke(sender, WorkOrderAssignedToMeList.Data);
        }

        /// <summary>
        /// Fetches one page of up to 25 assigned-to-me items starting at startindex. It sends
        /// workOrderLoadMoreFilterKey instead of the search key, so pages follow the query of the
        /// last successful full reload.
        /// </summary>
        async Task AssignedToMeListLoadMore(int startindex)
        {
            IsBusy = true;
            WorkOrderFilterModel request = new WorkOrderFilterModel()
            {
                Start = startindex,
                Limit = listPaginationLimit,
                CompanyId = Convert.ToInt32(SharedPreferences.CompanyId),
                FilterKey = workOrderLoadMoreFilterKey,
                StatusIds = workOrderListStatusFilter,
                PriorityIds = workOrderListPriorityFilter,
                WorkOrderCategoryIds = workOrderCategoryIdFilter,
                FacilityIds = workOrderFacilityIdFilter,
                AssigneeIds = workOrderAssigneeIdFilter,
                UnitIds = workOrderUnitIdFilter,
                CreatorIds = workOrderCreatedByIdFilter
            };

            //Getting list of workorders assigned to me
            var response = await WorkOrderManager.GetWorkOrderListAssignedToMe(request);

            IsBusy = false;

            if (!response.IsSuccess)
            {
                ShowSomethingWentWrongScreen();
                return;
            }

            // Appends to the stored list instead of replacing it. For example, with 25 items
            // loaded, a request at start index 25 adds up to 25 more, giving up to 50.
            WorkOrderAssignedToMeList.Data.AddRange(response.Data.Data);
        }

        async Task AssignedToAllListLoadMore(int startindex)
        {
            IsBusy = true;
            // Same request shape as the assigned-to-me page, with the same filters and load-more
            // key.
            WorkOrderFilterModel request = new WorkOrderFilterModel()
            {
                Start = startindex,
                Limit = listPaginationLimit,
                CompanyId = Convert.ToInt32(SharedPreferences.CompanyId),
                FilterKey = workOrderLoadMoreFilterKey,
                StatusIds = workOrderListStatusFilter,
                PriorityIds = workOrderListPriorityFilter,
                WorkOrderCategoryIds = workOrderCategoryIdFilter,
                FacilityIds = workOrderFacilityIdFilter,
                AssigneeIds = workOrderAssigneeIdFilter,
                UnitIds = workOrderUnitIdFilter,
                CreatorIds = workOrderCreatedByIdFilter
            };

            //Getting list of workorders assigned to all
            var response = await WorkOrderManager.GetWorkOrderListAssignedToAll(request);

            IsBusy = false;

            if (!response.IsSuccess)
            {
                ShowSomethingWentWrongScreen();
                return;
            }

            // Appends the page to the stored assigned-to-all list, as AssignedToMeListLoadMore
            // does for its list.
            WorkOrderAssignedToAllList.Data.AddRange(response.Data.Data);
        }

        /// <summary>
        /// Method to get company name
        /// </summary>
        async Task InitializeCompanyName()
        {
            //Getting company name
            var response = await WorkOrderManager.GetCompanyName(SharedPreferences.CompanyId);

            // On failure the stored company name is left unchanged.
            if (!response.IsSuccess)
                return;

            SharedPreferences.CompanyName = response.Data;
        }

        /// <summary>
        /// Try again button method for no internet screen
        /// </summary>
        async void NoInternetTryAgainButton_Click(object sender, EventArgs e)
        {
            // Still offline: IsBusy is set for 500 ms and then cleared, and nothing is reloaded.
            if (!CheckInternetConnection())
            {
                IsBusy = true;
                await Task.Delay(500);
                IsBusy = false;
                return;
            }

            //calling #GetWorkOrderListAsync method
            await GetWorkOrderListAsync();

            // The included no-internet layout is hidden after the reload, whether or not the
            // reload succeeded.
            NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;

            //hiding keyboard
            HideKeyboard();
        }

        /// <summary>
        /// Method to detect click on navigator items
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event</param>
        async void LinearLayoutNavigation_Click(object sender, EventArgs e)
        {
            // Clicks that Utils.IsConcurrentClick(100) flags are ignored. A click on the tab that
            // is already selected is also ignored, so its fragment is not rebuilt.
            if (Utils.IsConcurrentClick(100)) return;

            //getting sender
            var itemSelected = sender as LinearLayout;

            if (LastSelectedTabID == itemSelected.Id)
            {
                return;
            }
            // First un-highlights the previous tab. ToggleFragment with false only resets that
            // tab's icon and text color and commits no transaction.
            IsBusy = false;
            //resetting values
            switch (LastSelectedTabID)
            {
                case Resource.Id.linearLayout_activityLog:
                    ToggleFragment(false, lnrNavigationActivityLog, imgActivityLog, txtActivityLog);
                    break;
                case Resource.Id.linearLayout_directory:
                    ToggleFragment(false, lnrNavigationDirectory, imgDirectory, txtDirectory);
                    break;
                case Resource.Id.linearLayout_workorder:
                    ToggleFragment(false, lnrNavigationWorkOrder, imgWorkorder, txtWorkorder);
                    break;
                case Resource.Id.linearLayout_notification:
                    ToggleFragment(false, lnrNavigationNotification, imgNotification, txtNotification);
                    break;
                case Resource.Id.linearLayout_menu:
                    ToggleFragment(false, lnrNavigationMenu, imgMenu, txtMenu);
                    break;
            }

            LastSelectedTabID = itemSelected.Id;

            // Then highlights the new tab with a freshly created fragment. Every switch builds a
            // new fragment, so returning to a tab does not restore its earlier fragment.
            switch (LastSelectedTabID)
            {
                case Resource.Id.linearLayout_activityLog:
                    ActivityLogFragment = new ActivityLogFragment(this);
                    ToggleFragment(true, lnrNavigationActivityLog, imgActivityLog, txtActivityLog, ActivityLogFragment);
                    break;
                case Resource.Id.linearLayout_directory:
                    DirectoryFragment = new DirectoryFragment(this);
                    ToggleFragment(true, lnrNavigationDirectory, imgDirectory, txtDirectory, DirectoryFragment);
                    break;
                case Resource.Id.linearLayout_workorder:
                    WorkOrderFragment = new WorkOrderActivityFragment(this, WorkOrderAssignedToMeList, WorkOrderAssignedToAllList);
                    // GetWorkOrderListAsync is started without awaiting. ToggleFragment shows a
                    // fragment made from the current lists at once, and when the reload completes
                    // it replaces the container again with a fragment built from the new data.
                    GetWorkOrderListAsync();
                    ToggleFragment(true, lnrNavigationWorkOrder, imgWorkorder, txtWorkorder, WorkOrderFragment);
                    break;
                case Resource.Id.linearLayout_notification:
                    NotificationFragment = new NotificationFragment(this);
                    ToggleFragment(true, lnrNavigationNotification, imgNotification, txtNotification, NotificationFragment);
                    break;
                case Resource.Id.linearLayout_menu:
                    MenuFragment = new MenuFragment(this);
                    ToggleFragment(true, lnrNavigationMenu, imgMenu, txtMenu, MenuFragment);
                    break;
            }
        }

        /// <summary>
        /// Method to submit searchview
        /// </summary>
        void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // A submit within 1500 ms of the previous one is dropped. The query is stored before
            // the reload because GetWorkOrderListAsync reads workOrderSearchFilterKey; the reload
            // itself is not awaited.
            if (Utils.IsConcurrentClick(1500)) return;
            HideKeyboard();
            workOrderSearchFilterKey = e.Query;
            GetWorkOrderListAsync();
        }

        /// <summary>
        /// Method to reset filter data
        /// </summary>
        void ResetButton_Click(object sender, EventArgs e)
        {
            // Dropping the dialog and its view makes the next filter tap inflate a new view and
            // adapter. The reset then clears every filter and the search key and reloads from
            // offset 0.
            filterAlertDialog.Dismiss();
            filterAlertDialog = null;
            dialogViewFilterPopup = null;
            ResetFilterData();
            GetWorkOrderListAsync();
        }

        /// <summary>
        /// Method to close filter dialog when cross button is clicked
        /// </summary>
        void FilterCloseButton_Click(object sender, EventArgs e)
        {
            // Closes without changing the active filters, so selections made in the dialog but not
            // applied are discarded with its view.
            filterAlertDialog.Dismiss();
            filterAlertDialog = null;
            dialogViewFilterPopup = null;
        }

        /// <summary>
        /// Method to apply filter and get filters data
        /// </summary>
        void FilterApplyButton_Click(object sender, EventArgs e)
        {
            filterAlertDialog.Dismiss();
            filterAlertDialog = null;
            dialogViewFilterPopup = null;
            // The adapter outlives the dismissed dialog, so its selections can still be read after
            // Dismiss. Each filter field is then replaced by the list the adapter returns.
            WorkOrderAppliedFilterResultModel selectedItemList = workOrderFiltersExpandableListAdapter.GetSelectedFilterIds();

            workOrderListStatusFilter = selectedItemList.StatusFilters;
            workOrderListPriorityFilter = selectedItemList.PriorityFilters;
            workOrderCategoryIdFilter = selectedItemList.CategoryIdFilters;
            workOrderFacilityIdFilter = selectedItemList.FacilityIdFilters;
            workOrderUnitIdFilter = selectedItemList.UnitIdFilters;
            workOrderAssigneeIdFilter = selectedItemList.AssigneeIdFilters;
            workOrderCreatedByIdFilter = selectedItemList.CreatedByIdFilters;

            //calling getworkorderlist method
            GetWorkOrderListAsync();
        }

        /// <summary>
        /// Method to reset filter data
        /// </summary>
        void ResetFilterData()
        {
            // Assigns new empty lists rather than clearing the existing ones. The next request
            // carries empty filter lists, an empty key and offset 0.
            listStartIndex = 0;
            workOrderSearchFilterKey = string.Empty;
            workOrderListStatusFilter = new List<AppConstants.WorkOrderStatus>();
            workOrderListPriorityFilter = new List<AppConstants.WorkOrderPriority>();
            workOrderCategoryIdFilter = new List<int?>();
            workOrderFacilityIdFilter = new List<int?>();
            workOrderAssigneeIdFilter = new List<string>();
            workOrderUnitIdFilter = new List<int?>();
            workOrderCreatedByIdFilter = new List<string>();
        }

        /// <summary>
        /// Method to get data for filter
        /// </summary>
        async Task GetFilterData()
        {
            // Loads the four option lists for the filter dialog one after another, then builds a
            // new adapter for the dialog's expandable list.
            IsBusy = true;

            //Getting list of workorder categories
            var responseFilterCategory = await WorkOrderManager
                   .GetWorkOrderCategories(SharedPreferences.Instance.CompanyId, true, true);

            //Getting list of Faclities
            var responseFilterFacility = await WorkOrderManager
                .GetWorkOrderFacilities(SharedPreferences.Instance.CompanyId);

            //To GetCompanyAssignee types
            var responseFilterAssignee = await WorkOrderManager
                .GetCompanyAssignees(SharedPreferences.Instance.CompanyId);

            //To GetCompanyCreatedByUsersList types
            var responseFilterCreatedBy = await WorkOrderManager
                .GetCompanyCreatedByUsersList(SharedPreferences.Instance.CompanyId, true);

            IsBusy = false;

            // If any of the four requests fails, no new adapter is set, so the dialog's list keeps
            // whatever adapter it had, or none on a freshly inflated view.
            if (!responseFilterCategory.IsSuccess ||
                !responseFilterFacility.IsSuccess ||
                !responseFilterAssignee.IsSuccess ||
                !responseFilterCreatedBy.IsSuccess)
            {
                return;
            }

            workOrderFiltersExpandableListAdapter =
              new WorkOrderFiltersExpandableListAdapter();

            //setting adapter
            expandableListView.SetAdapter(workOrderFiltersExpandableListAdapter);

            //updating data in adapter
            workOrderFiltersExpandableListAdapter
                .UpdateData(responseFilterCategory.Data,
                responseFilterFacility.Data,
                    responseFilterAssignee.Data,
                    responseFilterCreatedBy.Data, this);
            // Hands the active filter lists to the adapter after the option data is in place, then
            // refreshes the list.
            workOrderFiltersExpandableListAdapter.UpdateValuesInView(workOrderListStatusFilter, workOrderListPriorityFilter, workOrderCategoryIdFilter, workOrderFacilityIdFilter,
                workOrderAssigneeIdFilter, workOrderUnitIdFilter, workOrderCreatedByIdFilter);
            workOrderFiltersExpandableListAdapter.NotifyDataSetChanged();
        }

        public async Task GetProfileDetailWorkOrdersAndNotificationCount()
        {
            // Runs in sequence: the profile's timezone is stored before the lists are fetched, and
            // the notification count is fetched last.
            await GetProfileDetailAsync();
            await GetWorkOrderListAsync();
            await GetNotificationCountAsync();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // After the base handling, permission results are passed on to the fragment currently
            // in the container.
            var ChildActivity = SupportFragmentManager.FindFragmentById(Resource.Id.frameLayout_Container);
            ChildActivity.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public void ToggleFragment(bool selected, LinearLayout lnrLayout, ImageView image, TextView text, AndroidX.Fragment.App.Fragment fragment = null)
        {
            // The keyboard is hidden on every call, selected or not. For whichever of the five
            // tabs lnrLayout is, the icon switches between its normal and selected drawable and
            // the label between black and #BC2729.
            KeyboardHelper.HideKeyboard(this);
            //Common code block for workorder fragment
            if (lnrLayout.Id == Resource.Id.linearLayout_activityLog)
            {
                image.SetImageResource(selected ?
                    Resource.Drawable.activity_selected :
                    Resource.Drawable.activity);

                text.SetTextColor(selected ? Android.Graphics.Color.ParseColor("#BC2729") : Android.Graphics.Color.Black);

                // The fragment argument is overwritten with this tab's field, so a value passed in
                // is used only when lnrLayout matches none of the five tab ids.
                fragment = ActivityLogFragment;
            }

            if (lnrLayout.Id == Resource.Id.linearLayout_directory)
            {
                image.SetImageResource(selected ?
                    Resource.Drawable.directory_selected :
                    Resource.Drawable.directory);

                text.SetTextColor(selected ? Android.Graphics.Color.ParseColor("#BC2729") : Android.Graphics.Color.Black);

                fragment = DirectoryFragment;
            }

            if (lnrLayout.Id == Resource.Id.linearLayout_workorder)
            {
                image.SetImageResource(selected ?
                     Resource.Drawable.work_selected :
                     Resource.Drawable.work);

                text.SetTextColor(selected ? Android.Graphics.Color.ParseColor("#BC2729") : Android.Graphics.Color.Black);

                fragment = WorkOrderFragment;
            }

            if (lnrLayout.Id == Resource.Id.linearLayout_notification)
            {
                image.SetImageResource(selected ?
                    Resource.Drawable.notification_selected :
                    Resource.Drawable.notification_new);

                text.SetTextColor(selected ? Android.Graphics.Color.ParseColor("#BC2729") : Android.Graphics.Color.Black);

                fragment = NotificationFragment;
            }

            if (lnrLayout.Id == Resource.Id.linearLayout_menu)
            {
                image.SetImageResource(selected ?
                    Resource.Drawable.menu_selected :
                    Resource.Drawable.menu);

                text.SetTextColor(selected ? Android.Graphics.Color.ParseColor("#BC2729") : Android.Graphics.Color.Black);

                fragment = MenuFragment;
            }

            // Only selecting commits a transaction; a deselected tab's fragment stays until the
            // newly selected tab replaces it.
            if (selected)
            {
                fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.frameLayout_Container, fragment);
                fragmentTransaction.Commit();
            }
        }

        /// <summary>
        /// Completes synchronously because nothing inside is awaited. Returns true when offline,
        /// after swapping the container to NoInternetConnectionFragment, so callers treat true as a
        /// signal to stop.
        /// </summary>
        public async Task<bool> CheckInternetConnectionAndSwitchScreen()
        {
            //checking internet availability
            if (!CheckInternetConnection())
            {
                fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.frameLayout_Container, new NoInternetConnectionFragment(this));
                fragmentTransaction.Commit();
                return true;
            }
            return false;
        }

        public void ShowSomethingWentWrongScreen()
        {
            // Clears IsBusy and replaces the container with SomethingWentWrongFragment; the
            // callers in this file return right after, leaving their stored lists as they were.
            IsBusy = false;
            fragmentTransaction = SupportFragmentManager.BeginTransaction();
            fragmentTransaction.Replace(Resource.Id.frameLayout_Container, new SomethingWentWrongFragment(this));
            fragmentTransaction.Commit();
        }

        #endregion Methods

        #region Override methods for action bar search

        /// <summary>
        /// Method to create options menu
        /// </summary>
        /// <param name="menu">It is a common structure for items in the options or action bar.</param>
        /// <returns>Boolean</returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The menu is kept so that OnClose and OnClick can show or hide the clear-filter item
            // later.
            MenuWorkOrderActivity = menu;
            MenuInflater.Inflate(Resource.Menu.workorder_filtermenu, menu);

            IMenuItem SearchItem = menu.FindItem(Resource.Id.action_search);

            SearchView = SearchItem.ActionView.JavaCast<SearchView>();
            SearchView.QueryHint = "Search";
            // int.MaxValue lets the expanded search view take the full width available to it.
            SearchView.MaxWidth = int.MaxValue;
            SearchView.SetOnSearchClickListener(this);
            // Removing the handler before adding it keeps a single submit handler if the menu is
            // created again.
            SearchView.QueryTextSubmit -= SearchView_QueryTextSubmit;
            SearchView.QueryTextSubmit += SearchView_QueryTextSubmit;
            // This activity receives both the search icon click, in OnClick, and the close, in
            // OnClose.
            SearchView.SetOnCloseListener(this);
            return true;
        }

        /// <summary>
        /// Event detection method for action bar items
        /// </summary>
        /// <param name="item">Object of IMenuItem</param>
        /// <returns>Boolean</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            HideKeyboard();
            switch (item.ItemId)
            {
                // The filter item opens the dialog only while the work order tab is selected; on
                // other tabs no case matches. A view can have only one parent, so a view kept from
                // an earlier dialog is first detached from it.
                case Resource.Id.action_filter when LastSelectedTabID == Resource.Id.linearLayout_workorder:
                    {
                        //showing dialog on filter selection
                        if (dialogViewFilterPopup != null && dialogViewFilterPopup.Parent != null)
                        {
                            (dialogViewFilterPopup.Parent as ViewGroup).RemoveView(dialogViewFilterPopup);
                        }

                        // The close, reset and apply handlers all set this view to null, so
                        // normally a new one is inflated for each opening.
                        if (dialogViewFilterPopup == null)
                        {
                            dialogViewFilterPopup = LayoutInflater.Inflate(Resource.Layout.custom_filter_view, null);
                        }

                        // Listeners are set on each opening because the view, and with it the
                        // list, may be new.
                        expandableListView = dialogViewFilterPopup.FindViewById<ExpandableListView>(Resource.Id.List);
                        expandableListView.SetOnGroupClickListener(this);
                        expandableListView.SetOnGroupExpandListener(this);
                        expandableListView.SetOnChildClickListener(this);

                        //resetting filters button click
                        Button ResetButton = dialogViewFilterPopup.FindViewById<Button>(Resource.Id.button_reset);
                        // Unsubscribing first keeps one handler per button when a kept view is
                        // wired up again.
                        ResetButton.Click -= ResetButton_Click;
                        ResetButton.Click += ResetButton_Click;

                        //close filter popup button click
                        ImageButton FilterCloseButton = dialogViewFilterPopup.FindViewById<ImageButton>(Resource.Id.button_close);
                        FilterCloseButton.Click -= FilterCloseButton_Click;
                        FilterCloseButton.Click += FilterCloseButton_Click;

                        //apply filter button click
                        Button FilterApplyButton = dialogViewFilterPopup.FindViewById<Button>(Resource.Id.button_apply);
                        FilterApplyButton.Click -= FilterApplyButton_Click;
                        FilterApplyButton.Click += FilterApplyButton_Click;

                        // Example: on a 1080 by 2340 pixel display the dialog view's minimum size
                        // becomes 972 by 2106, that is 90 percent of each side, truncated.
                        WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
                        int width = displayMetrics.WidthPixels;
                        int height = displayMetrics.HeightPixels;

                        //Setting height and width of popup
                        dialogViewFilterPopup.SetMinimumHeight((int)(height * .90));
                        dialogViewFilterPopup.SetMinimumWidth((int)(width * .90));

                        //creating new dialog instance
                        CreateAlertDialog();

                        //setting items to popup
                        builder.SetView(dialogViewFilterPopup);

                        // The dialog is not cancelable, so it closes only through the close, reset
                        // or apply buttons.
                        filterAlertDialog = builder.Create();
                        filterAlertDialog.SetCancelable(false);
                        filterAlertDialog.Window.SetBackgroundDrawable
                            (new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));
                        // The builder already created the dialog above, so this empty negative
                        // button applies only to dialogs the builder creates later.
                        builder.SetNegativeButton("", delegate { });
                        //Displaying popup

                        filterAlertDialog.Show();

                        WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

                        width = displayMetrics.WidthPixels;

                        // The window's attributes are copied after Show, set to 90 percent of the
                        // width just re-read and of the height read earlier, and then assigned
                        // back.
                        windowManagerLayoutParams.CopyFrom(filterAlertDialog.Window.Attributes);

                        windowManagerLayoutParams.Width = (int)(width * .90);
                        windowManagerLayoutParams.Height = (int)(height * .90);

                        filterAlertDialog.Window.Attributes = windowManagerLayoutParams;

                        // Started without awaiting, so the dialog is already visible while the
                        // filter options load into it.
                        GetFilterData();
                    }
                    break;
                // Clears all filters and the search key and reloads from offset 0 without opening
                // the dialog.
                case Resource.Id.action_fliter_clear:
                    ResetFilterData();
                    GetWorkOrderListAsync();
                    break;
            }
            // Returns false for every item, including the ones handled above.
            return false;
        }

        public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            ////Not to implement
        }

        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
            ////Not to implement
        }

        public bool OnClose()
        {
            // Closing the search view shows the clear-filter item again and reloads. A successful
            // reload clears workOrderSearchFilterKey, so this reload normally runs without search
            // text. Returning false keeps the search view's default close behavior.
            IMenuItem FilterMenuItem = MenuWorkOrderActivity.FindItem(Resource.Id.action_fliter_clear);
            FilterMenuItem.SetVisible(true);

            //calling #GetWorkOrderListAsync method
            GetWorkOrderListAsync();
            return false;
        }

        public void OnClick(View v)
        {
            // The search view calls this when its search icon is clicked; it hides the
            // clear-filter item while searching and moves focus to the view.
            IMenuItem FilterMenuItem = MenuWorkOrderActivity.FindItem(Resource.Id.action_fliter_clear);
            FilterMenuItem.SetVisible(false);
            v.RequestFocus();
        }

        //handling back press
        public override void OnBackPressed()
        {
            // Back never exits directly; a non-cancelable dialog asks first. Yes finishes the
            // activity. Cancel dismisses the dialog and sets the shared builder's negative button
            // back to an empty label.
            CreateAlertDialog();
            builder.SetMessage("Are you sure you want to exit the application?");
            builder.SetView(null);
            builder.SetPositiveButton("Yes", delegate
            {
                Finish();
                base.OnBackPressed();
            });
            builder.SetNegativeButton("Cancel", delegate
            {
                alertDialog.Dismiss();
                builder.SetNegativeButton("", delegate { });
            });
            alertDialog = builder.Create();
            alertDialog.SetCancelable(false);
            alertDialog.Show();
            return;
        }

        /// <summary>
        /// This function is called when the list group is clicked
        /// </summary>
        public bool OnGroupClick(ExpandableListView parent, View clickedView, int groupPosition, long id)
        {
            // This check runs before the list toggles the group, so a group about to collapse gets
            // up_arrow and a group about to expand gets down_arrow.
            ImageView ivArrow = clickedView.FindViewById<ImageView>(Resource.Id.ivArrow);

            if (parent.IsGroupExpanded(groupPosition))
            {
                ivArrow.SetImageDrawable(ResourcesCompat.GetDrawable
                    (Resources, Resource.Drawable.up_arrow, null));
            }
            else
            {
                ivArrow.SetImageDrawable(ResourcesCompat.GetDrawable
                    (Resources, Resource.Drawable.down_arrow, null));
            }
            // The adapter is told which group was clicked, the list scrolls toward it, and
            // returning false lets the expandable list perform its own expand or collapse.
            workOrderFiltersExpandableListAdapter.UpdateExpandedGroupPosition(groupPosition);
            parent.SmoothScrollToPosition(groupPosition);
            return false;
        }

        /// <summary>
        /// This function is called when child is clicked
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            // Selection state is kept by the adapter; returning false reports the click as not
            // consumed here.
            workOrderFiltersExpandableListAdapter.ChildSelected(clickedView, groupPosition, childPosition);
            return false;
        }

        /// <summary>
        ///When group gets expanded collapses all other group list items
        /// </summary>
        public void OnGroupExpand(int groupPosition)
        {
            // Collapses the previously recorded group when a different one expands. For example,
            // expanding group 2 while group 0 is open collapses group 0 and records 2. Expanding
            // the recorded group again changes nothing.
            if (lastFilterExpandedGroupPosition != groupPosition)
            {
                if (expandableListView.IsGroupExpanded(lastFilterExpandedGroupPosition))
                {
                    expandableListView.CollapseGroup(lastFilterExpandedGroupPosition);
                }

                lastFilterExpandedGroupPosition = groupPosition;
            }
        }
        #endregion Override methods for action bar search
    }
}
