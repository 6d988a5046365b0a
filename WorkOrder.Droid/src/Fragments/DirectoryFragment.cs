/*
 * A fragment that shows a paged, filterable directory list and loads it from DirectoryManager.
 * OnResume, search submit, filter apply, clear all and search close each reset _startingIndex to
 * zero and clear DirectoryModelList before loading, because LoadDirectoryDetails only appends a
 * page to that list. The page request always sends the current FilterKey, which the search box or
 * the checked vendor type sets. OnScroll raises _startingIndex to the loaded count and fetches the
 * next page until recordsFiltered is reached. OnAttach must run before OnCreateView, which casts
 * the stored fragmentActivity to install the toolbar.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Adapters;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;
using WorkOrder.Managers;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using AppFragment = AndroidX.Fragment.App.Fragment;
using AppX = AndroidX.AppCompat.App;

namespace WorkOrder.Droid.Fragments
{
    public partial class DirectoryFragment : AppFragment, AbsListView.IOnScrollListener, Android.Widget.CompoundButton.IOnCheckedChangeListener, AndroidX.AppCompat.Widget.SearchView.IOnCloseListener
    {
        /// <summary>
        /// The vendor chosen at the last apply; the close button re-checks it while a filter is
        /// applied, so dismissing the popup discards any unapplied choice.
        /// </summary>
        VendorTypeListModel previousSelectedVendor;
        AndroidX.Fragment.App.FragmentTransaction fragmentTransaction;
        bool filtersApplied;
        /// <summary>
        /// One past the last visible row at the previous OnScroll call, used to skip callbacks that
        /// report the same position again.
        /// </summary>
        int lastItem;
        Context context;
        WorkOrderActivity activity;
        AndroidX.AppCompat.Widget.SearchView SearchView;
        TextView textViewNoRecordsFound;
        FragmentActivity fragmentActivity;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        /// <summary>
        /// The last successful page response; its recordsFiltered caps how far OnScroll keeps
        /// paging.
        /// </summary>
        DirectoryApiModel DirectoryModel;
        /// <summary>
        /// Inflated once and reused for every opening of the filter popup.
        /// </summary>
        View dialogViewFilterPopup;
        LinearLayout lnr;
        FrameLayout footerLayout;
        ListView listView, vendorTypeListView;
        /// <summary>
        /// Sent with every page request; empty means unfiltered.
        /// </summary>
        string FilterKey = "";
        /// <summary>
        /// -1 means no checkbox is currently recorded as checked.
        /// </summary>
        int numberOfVendorTypes, previousCheckedIndex = -1;
        int _pageSize = 25, _startingIndex = 0;
        DirectoryListAdapter adapter;
        VendorTypesListAdapter vendorTypesListAdapter;
        /// <summary>
        /// This same list instance is handed to the adapter, so it is only mutated in place and
        /// followed by NotifyDataSetChanged.
        /// </summary>
        List<DirectoryDataListModel> DirectoryModelList = new List<DirectoryDataListModel>();
        AndroidX.AppCompat.Widget.AppCompatCheckBox[] checkBox;
        DirectoryManager directoryManager = new DirectoryManager();
        View NoInternetConnectionIncludedLayout, SomethingWentWrongIncludedLayout;
        Button NoInternetTryAgainButton, SomethingWentWrongTryAgainButton;
        /// <summary>
        /// Filled by LoadVendorType; the popup adapter and its buttons read and toggle IsChecked on
        /// these same items, so check states persist between openings.
        /// </summary>
        List<VendorTypeListModel> VendorTypesList = new List<VendorTypeListModel>();
        int lastSelectedCheckBoxKey = -1;
        /// <summary>
        /// Stays true until LoadVendorType finishes, so vendor types are fetched once per fragment
        /// instance while later CallAPI runs only reload the list.
        /// </summary>
        bool callOnce = true;


        /// <summary>
        /// The activity is kept both as the typed activity and as the context; they are the same
        /// object.
        /// </summary>
        public DirectoryFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
            context = activity;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Inflates the layout, binds the toolbar and error layouts, and attaches the adapter. No
        /// data is requested here; OnResume starts the first load.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_directory, null);
            toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.my_toolbar);

            ((AppX.AppCompatActivity)fragmentActivity).SetSupportActionBar(toolbar);

            ((AppX.AppCompatActivity)fragmentActivity).SupportActionBar.SetDisplayShowTitleEnabled(false);

            textViewNoRecordsFound = view.FindViewById<TextView>(Resource.Id.no_records_found_textview);
            listView = view.FindViewById<ListView>(Resource.Id.DirectoryList);
            NoInternetConnectionIncludedLayout = view.FindViewById<View>(Resource.Id.NoInternetConnectionIncludedLayout);
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.NoInternetTryAgainButton);
            SomethingWentWrongIncludedLayout = view.FindViewById<View>(Resource.Id.SomethingWentWrongIncludedLayout);
            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.SomethingWentWrongTryAgainButton);

            listView.SetOnScrollListener(this);

            adapter = new DirectoryListAdapter(DirectoryModelList, activity, activity);

            listView.Adapter = adapter;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;

            SomethingWentWrongTryAgainButton.Click += SomethingWentWrongTryAgainButton_Click;

            HasOptionsMenu = true;

            ((AppX.AppCompatActivity)Activity).Title = "Directory";

            listView.InvalidateViews();

            // Each resume starts again from the first page with an empty list, so returning to the
            // fragment never duplicates rows.
            _startingIndex = 0;

            DirectoryModelList.Clear();

            // Not awaited, so OnResume returns before the data arrives.
            CallAPI();
        }

        /// <summary>
        /// While still offline it only shows the busy indicator for 500 ms and keeps the error
        /// layout visible; once online it loads a page and hides the layout.
        /// </summary>
        private async void NoInternetTryAgainButton_Click(object Sender, EventArgs e)
        {
            if (!activity.CheckInternetConnection())
            {
                activity.IsBusy = true;

                await Task.Delay(500);

                activity.IsBusy = false;
                return;
            }

            await LoadDirectoryDetails();

            FilterKey = "";
            activity.HideKeyboard();

            NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Like the no-internet retry: while offline it only flashes the busy indicator; otherwise
        /// it reloads the list and hides the error layout.
        /// </summary>
        private async void SomethingWentWrongTryAgainButton_Click(object Sender, EventArgs e)
        {
            if (!activity.CheckInternetConnection())
            {
                activity.IsBusy = true;

                await Task.Delay(500);

                activity.IsBusy = false;
                return;
            }

            await LoadDirectoryDetails();

            FilterKey = "";
            activity.HideKeyboard();

            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// A true result from CheckInternetConnectionAndSwitchScreen ends the call without loading
        /// anything. Otherwise it loads one page and, on the first pass only, the vendor types.
        /// </summary>
        private async Task CallAPI()
        {
            bool result = await activity.CheckInternetConnectionAndSwitchScreen();

            if (result == true)
                return;

            await LoadDirectoryDetails();

            if (callOnce)
            {
                await LoadVendorType();
                callOnce = false;
            }
        }

        /// <summary>
        /// Builds the request from _startingIndex, _pageSize, the company id and FilterKey, then
        /// fetches the page and the active notification count. The page is appended, so callers
        /// that want fresh results must reset _startingIndex and clear the list first. Any
        /// exception clears the busy indicator and shows its message in an alert.
        /// </summary>
        public async Task LoadDirectoryDetails()
        {
            activity.IsBusy = true;

            try
            {
                var DirectoryFilterModel = new DirectoryFilterModel()
                {
                    Start = _startingIndex,
                    Limit = _pageSize,
                    CompanyId = Convert.ToInt32(SharedPreferences.Instance.CompanyId),
                    FilterKey = FilterKey
                };

                var response = await directoryManager.GetDirectoryList(DirectoryFilterModel);

                var GetNotificationResult = await activity.NotificationManager.GetActiveNotificationCount();

                // Cleared here, after both awaited calls, so every later exit, including the
                // failure return, leaves the indicator off.
                activity.IsBusy = false;

                // On failure the error screen is shown and the list and DirectoryModel keep their
                // earlier contents.
                if (!response.IsSuccess)
                {
                    var statusCode = response.StatusCode;
                    activity.ShowSomethingWentWrongScreen();
                    return;
                }
                DirectoryModel = response.Data;

                // A positive count shows the badge: 42 displays "42", while 100 or 150 display
                // "99+". A zero count leaves the badge as it was.
                if (Convert.ToInt32(GetNotificationResult.Data) > 0)
                {
                    var Count = Convert.ToInt32(GetNotificationResult.Data);
                    activity.notificationBadge.Visibility = ViewStates.Visible;

                    if (Count >= 100)
                    {
                        activity.notificationBadge.Text = "99+";
                    }
                    else
                    {
                        activity.notificationBadge.Text = Count.ToString();
                    }
                }

                DirectoryModelList.AddRange(DirectoryModel.Data);
                adapter.NotifyDataSetChanged();

                // Checked after appending, so an empty first page, such as a search with no
                // matches, shows the no-records text instead of the list.
                if (DirectoryModelList == null || DirectoryModelList.Count == 0)
                {
                    textViewNoRecordsFound.Visibility = ViewStates.Visible;
                    listView.Visibility = ViewStates.Gone;
                }
                else
                {
                    textViewNoRecordsFound.Visibility = ViewStates.Gone;
                    listView.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                activity.IsBusy = false;
                activity.ShowAlertDialog("Ok", ex.Message, null, null, false, false);
            }
        }

        /// <summary>
        /// Not wrapped in a try, so a failure here propagates out of CallAPI and callOnce stays
        /// true.
        /// </summary>
        private async Task LoadVendorType()
        {
            var response = await directoryManager.GetVendorTypesList();
            VendorTypesList.AddRange(response.Data);
        }

        /// <summary>
        /// Rebuilds the menu and configures the search view; the unlimited MaxWidth lets it widen
        /// across the toolbar. Submitting runs SearchView_QueryTextSubmit and closing runs OnClose.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Clear();
            inflater.Inflate(Resource.Menu.my_offline_menu, menu);

            var menuItem = menu.FindItem(Resource.Id.action_search);
            SearchView = menuItem.ActionView.JavaCast<AndroidX.AppCompat.Widget.SearchView>();
            SearchView.QueryHint = "Search";
            SearchView.MaxWidth = int.MaxValue;

            SearchView.QueryTextSubmit += SearchView_QueryTextSubmit;
            SearchView.SetOnCloseListener(this);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Resource.Id.action_filter)
            {
                // A click within 1000 ms of the previous one, as judged by
                // Utils.IsConcurrentClick, is consumed and ignored.
                if (Utils.IsConcurrentClick(1000))
                {
                    return true;
                }

                // The popup is not shown until vendor types have loaded.
                if (VendorTypesList.Count == 0)
                {
                    return true;
                }

                // The reused popup view may still be attached to the previous dialog, and an
                // Android view can have only one parent, so it is detached first.
                if (dialogViewFilterPopup != null && dialogViewFilterPopup.Parent != null)
                    ((ViewGroup)dialogViewFilterPopup.Parent).RemoveView(dialogViewFilterPopup);

                if (dialogViewFilterPopup == null)
                    dialogViewFilterPopup = LayoutInflater.Inflate(Resource.Layout.popup_directory_filter, null);

                vendorTypeListView = dialogViewFilterPopup.FindViewById<ListView>(Resource.Id.VendorTypeRadioButtonList);
                vendorTypesListAdapter = new VendorTypesListAdapter(VendorTypesList, activity);
                vendorTypeListView.Adapter = vendorTypesListAdapter;

                var closeBtn = dialogViewFilterPopup.FindViewById<ImageButton>(Resource.Id.close_popup);
                var applyBtn = dialogViewFilterPopup.FindViewById<Button>(Resource.Id.apply_filters_button);
                var clearAllBtn = dialogViewFilterPopup.FindViewById<Button>(Resource.Id.clear_all_button);

                // The popup and its buttons are reused, so each handler is attached only the first
                // time the popup is shown.
                if (!closeBtn.HasOnClickListeners)
                {
                    // Unchecks every vendor, then restores the one from the last apply if a filter
                    // is active.
                    closeBtn.Click += (object sender, EventArgs e) =>
                    {
                        (context as WorkOrderActivity).DismissAlertDialog();

                        VendorTypesList.ForEach(x => x.IsChecked = false);

                        if (filtersApplied && previousSelectedVendor != null)
                            previousSelectedVendor.IsChecked = true;
                    };
                }

                if (!applyBtn.HasOnClickListeners)
                {
                    // The first checked vendor becomes the filter and its Value becomes FilterKey;
                    // with nothing checked it returns and the popup stays open.
                    applyBtn.Click += async (object sender, EventArgs e) =>
                    {
                        filtersApplied = true;

                        var vendor = VendorTypesList.Find(x => x.IsChecked);

                        if (vendor == null)
                            return;

                        previousSelectedVendor = vendor;
                        FilterKey = VendorTypesList.Find(x => x.IsChecked == true).Value;

                        (context as WorkOrderActivity).DismissAlertDialog();

                        var result = await activity.CheckInternetConnectionAndSwitchScreen();

                        if (result == true)
                            return;

                        // _startingIndex is reset here, so the filtered request starts from the
                        // first page.
                        _startingIndex = 0;
                        DirectoryModelList.Clear();

                        await CallAPI();
                    };
                }

                if (!clearAllBtn.HasOnClickListeners)
                {
                    // Unchecks all vendors, drops the saved selection and FilterKey, and reloads
                    // the first page unfiltered unless the connectivity check switches screens.
                    clearAllBtn.Click += async (object sender, EventArgs e) =>
                    {
                        filtersApplied = false;
                        VendorTypesList.ForEach(x => x.IsChecked = false);

                        (context as WorkOrderActivity).DismissAlertDialog();

                        bool result = await activity.CheckInternetConnectionAndSwitchScreen();

                        if (result)
                            return;

                        activity.IsBusy = false;
                        previousSelectedVendor = null;
                        _startingIndex = 0;
                        DirectoryModelList.Clear();
                        FilterKey = string.Empty;

                        await CallAPI();
                    };
                }

                (context as WorkOrderActivity).ShowAlertDialog(null, null, dialogViewFilterPopup, null, false, true);
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Keeps at most one checkbox checked. For example, with box 2 recorded and box 4 newly
        /// checked, box 2 is unchecked and the scan records 4. Unchecking a box resets the record
        /// to -1.
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            if (isChecked)
            {
                if (previousCheckedIndex != -1)
                {
                    checkBox[previousCheckedIndex].Checked = false;
                }

                for (int i = 0; i < numberOfVendorTypes; i++)
                    if (checkBox[i].Checked)
                        previousCheckedIndex = i;

            }
            else
            {
                previousCheckedIndex = -1;
            }
        }

        /// <summary>
        /// Unlike CallAPI, this shows the no-internet layout itself when offline and loads the page
        /// directly, without the vendor-type step.
        /// </summary>
        private async void SearchView_QueryTextSubmit(object sender, AndroidX.AppCompat.Widget.SearchView.QueryTextSubmitEventArgs e)
        {
            _startingIndex = 0;
            DirectoryModelList.Clear();

            // The search text is sent as FilterKey for this request and the pages after it.
            // Closing the search resets it, so the refresh fetches unfiltered data.
            FilterKey = e.Query;

            activity.HideKeyboard();

            if (!activity.CheckInternetConnection())
            {
                NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                return;
            }

            await LoadDirectoryDetails();
        }

        /// <summary>
        /// Runs before OnCreateView, which needs the stored fragmentActivity to set up the toolbar.
        /// </summary>
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            fragmentActivity = (FragmentActivity)activity;
        }

        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {

        }

        /// <summary>
        /// Loads the next page when the last row is visible and the list ends on a full page below
        /// recordsFiltered. With 25 per page and 60 records: 25 rows gives quot 1 and 25 &gt;= 25,
        /// so it fetches from 25; at 50 it fetches from 50; at 60, quot is 3 and 60 &lt; 75, so
        /// paging stops. quot 0 blocks loading when the list is empty.
        /// </summary>
        public async void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            try
            {
                if (lastItem == firstVisibleItem + visibleItemCount)
                    return;

                else
                    lastItem = firstVisibleItem + visibleItemCount;
                {
                    var quot = (int)Math.Ceiling((DirectoryModelList.Count / (double)_pageSize));

                    if (lastItem == totalItemCount && DirectoryModelList.Count >= (_pageSize * quot) && DirectoryModelList.Count < DirectoryModel.recordsFiltered && quot != 0)
                    {
                        _startingIndex = DirectoryModelList.Count;
                        await CallAPI();
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Returning false keeps the SearchView's default close behaviour after the filter is
        /// cleared and the first page is reloaded.
        /// </summary>
        public bool OnClose()
        {
            FilterKey = "";
            RefreshDirectoryData();
            return false;
        }

        /// <summary>
        /// Reloads from the first page with whatever FilterKey is current; being async void,
        /// callers cannot await it.
        /// </summary>
        public async void RefreshDirectoryData()
        {
            _startingIndex = 0;
            DirectoryModelList.Clear();
            await CallAPI();
        }
    }
}
