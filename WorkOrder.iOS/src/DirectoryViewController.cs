using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services.Directory;
using WorkOrder.Services.Filter;
using WorkOrder.Services.PhoneCall;
using WorkOrder.Services.Utility;
using WorkOrder.Views;
using WorkOrder.Views.CustomViews;
using UIKit;
using WorkOrder.iOS.Cell_Classes;
using WorkOrder.iOS.TableSource;
using WorkOrder.Helpers;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.Views;
using WorkOrder.Resources;

namespace WorkOrder.iOS
{
    [Register("DirectoryViewController")]
    public partial class DirectoryViewController : BaseViewController
    {
        private UIView noInternetView;

        private DirectoryApiModel directoryList;
        public int FilteredRecord { set; get; }

        private string searchKey;
        private const int listPaginationLimit = 25;
        private DirectoryTableSource directoryTableSource;
        UIView backGroundView = new UIView();
        private int vendorTypeId;
        private List<VendorTypeListModel> vendorTypesList;
        UIView somethingWentWrongView;
        private bool searchBtnClick;
        private bool applyFIlterBtnClick;
        private bool filterPopupResetBtnClick;
        private int venderId;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            AddNoInternetView();
            AddSomethingWentWrongView();

            DirectoryTableView.Layer.CornerRadius = 5;
            SearchView.Layer.BorderWidth = .5f;
            SearchView.Layer.BorderColor = UIColor.LightGray.CGColor;
            SearchTextField.ReturnKeyType = UIReturnKeyType.Search;
            SearchTextField.ShouldReturn = (textField) =>
                                           {
                                               textField.ResignFirstResponder();
               
                                               return true;};

            noInternetView.Hidden = true;
            directoryList = new DirectoryApiModel();
            directoryList.Data = new List<DirectoryDataListModel>();
            // A new directory screen (after a new sign-in) starts with an empty search and every vendor type.
            FilterModel.DirectoryFilterModel = new DirectoryFilterModel();
            directoryTableSource = new DirectoryTableSource(directoryList.Data, this);
            DirectoryTableView.Source = directoryTableSource;
            GetFilterDataAndFilterTable();
        }

        private void AddNoInternetView()
        {   
            noInternetView = new NoInternetView(CommonMethods.GetConvertedLeft(414), CommonMethods.GetConvertedTop(736));
            ((NoInternetView)noInternetView).TryAgainButton.TouchUpInside += TryAgainButtonClicked; 
            this.Add(noInternetView);
        }

        private async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            directoryList.Data.Clear();
            noInternetView.Hidden = true;
            await GetAllDirectories(FilterModel.DirectoryFilterModel,0);
        }

        public async override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            somethingWentWrongView.BackgroundColor = UIColor.White;
            await GetAllDirectories(FilterModel.DirectoryFilterModel, 0);        
            ReloadTableDataAsync();
        }
        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            CancellationTokenSource?.Cancel();
            CommonMethods.HideLoading();
        }
        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
        }

        private void AddSomethingWentWrongView()
        {
            somethingWentWrongView = new SomethingWentWrongView(CommonMethods.GetConvertedLeft(414),
                                                                     CommonMethods.GetConvertedTop(707));
            ((SomethingWentWrongView)somethingWentWrongView).TryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;
            somethingWentWrongView.Hidden = true;
            this.Add(somethingWentWrongView);
        }

        private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            somethingWentWrongView.Hidden = true;          
            CommonMethods.ShowLoading();
            await GetAllDirectories(FilterModel.DirectoryFilterModel,0);

        }
        internal void CallVendor(DirectoryDataListModel callItem)
        {

            callItem.CellPhone.SanitizeNumber().CallNumber();
        }

        internal void EmailVendor(DirectoryDataListModel emailItem)
        {
            if(emailItem != null && !string.IsNullOrEmpty(emailItem.Email))
            {
                NavigationController.PresentViewController(CommonMethods.MailController(emailItem.Email), true, null);
            }        
        }

        private void ReloadTableDataAsync()
        {
            if (DirectoryTableView.RespondsToSelector(new ObjCRuntime.Selector("setRefreshControl:")))
            {
                DirectoryTableView.RefreshControl = new UIRefreshControl
                {
                    AttributedTitle = new NSAttributedString("Fetching New Data"),
                    TintColor = UIColor.FromRGB(8, 172, 237)
                };
                DirectoryTableView.RefreshControl.ValueChanged += async delegate
                {
                   
                    await GetAllDirectories(FilterModel.DirectoryFilterModel,0);
                };
            }
        }
        private async void FilterViewApplyFilterButtonTouchedUp(object sender, int e)
        {
            try
            {
                applyFIlterBtnClick = true;
                if (Reachability.IsInternetConnectionAvailable())
                {
                    DirectoryTableView.ScrollRectToVisible(new CGRect(1, 1, 1, 1), true);
                    vendorTypeId = e < 0 ? FilterModel.DefaultVendorTypeId : e;
                    FilterModel.DirectoryFilterModel.VendorTypeId = vendorTypeId;
                    FilterView.HidePopUp(500, false);
                    CommonMethods.ShowLoading();
                    await GetAllDirectories(FilterModel.DirectoryFilterModel,0);
                }
                else
                {
                    InvokeWithTimer.Invoke(() => { NavigationController.PresentViewController(CommonMethods.InternetNotAvailableAlertController(), true, null); }, .1);
                }                 
            }
            catch(Exception exception)
            {
                SetRavenLogging.SetRavenClientExtraData("Exception - Directory ViewController: ", "FilterViewApplyFilterButtonTouchedUp", exception: exception);
            }

        }

        private void FilterViewCancelButtonTouchUpInside(object sender, EventArgs e)
        {
            FilterView.HidePopUp(500, false);
        }

        private async void FilterViewResetButtonTouchUpInside(object sender, EventArgs e)
        {
            try
            {
                filterPopupResetBtnClick = true;
                if (Reachability.IsInternetConnectionAvailable())
                {
                    vendorTypeId = FilterModel.DefaultVendorTypeId;
                    FilterModel.DirectoryFilterModel.VendorTypeId = FilterModel.DefaultVendorTypeId;
                    vendorTypesList.ForEach(vendorType => vendorType.IsChecked = false);
                    FilterView.UpdateVendorsTypeList(vendorTypesList);

                    FilterView.FilterResetButton.Hidden = true;
                }
                else
                {
                    InvokeWithTimer.Invoke(() => { NavigationController.PresentViewController(CommonMethods.InternetNotAvailableAlertController(), true, null); }, .1);
                }
            }
            catch (Exception exception)
            {
                SetRavenLogging.SetRavenClientExtraData("Exception - Directory ViewController: ", "FilterViewResetButtonTouchUpInside", exception: exception);
            }
        }

        /// <summary>
        /// The address of the vendor whose detail opens; the directory's vendors carry none.
        /// </summary>
        internal string fomateAdress { get; set; }

        /// <summary>
        /// True while a page of vendors is being fetched.
        /// </summary>
        internal bool IsLoadingPage { get; private set; }

        DirectoryFilterView FilterView { get; set; }

        /// <summary>
        /// Fetches the vendors from start on (0 replaces the list, more adds the next page) with the filter's search and type.
        /// </summary>
        internal async Task GetAllDirectories(DirectoryFilterModel filter, int start)
        {
            IsLoadingPage = true;
            filter.Start = start;
            filter.Limit = listPaginationLimit;
            filter.CompanyId = Convert.ToInt32(AppDelegate.SharedPreferences.CompanyId ?? "0");
            var result = await AppDelegate.DirectoryManager.GetDirectoryList(filter);
            CommonMethods.HideLoading();
            DirectoryTableView.RefreshControl?.EndRefreshing();
            IsLoadingPage = false;
            if (!result.IsSuccess || result.Data?.Data == null)
            {
                if (Reachability.IsInternetConnectionAvailable())
                    somethingWentWrongView.Hidden = false;
                else
                    noInternetView.Hidden = false;
                return;
            }
            if (start == 0)
                directoryList.Data.Clear();
            directoryList.Data.AddRange(result.Data.Data);
            FilteredRecord = result.Data.recordsFiltered;
            directoryTableSource.UpdateDataSource(directoryList.Data);
            DirectoryTableView.ReloadData();
            if (directoryList.Data.Count == 0)
                AddEmptyView("No vendors found.", true);
            else
                ResetView();
        }

        /// <summary>
        /// Fetches the vendor types and makes the filter popup with them, an "All" row first.
        /// </summary>
        async void GetFilterDataAndFilterTable()
        {
            var result = await AppDelegate.DirectoryManager.GetVendorTypesList();
            vendorTypesList = result.IsSuccess && result.Data != null ? result.Data : new List<VendorTypeListModel>();
            vendorTypesList.Insert(0, new VendorTypeListModel { Key = Settings.SelectAllVendorTypeIds, Value = "All" });
            FilterView = NSBundle.MainBundle.LoadNib("DirectoryFilterView", this, null).GetItem<DirectoryFilterView>(0);
            FilterView.Frame = View.Bounds;
            FilterView.Hidden = true;
            FilterView.ApplyFilterButtonTouchedUp = FilterViewApplyFilterButtonTouchedUp;
            FilterView.CancelButtonTouchUpInside = FilterViewCancelButtonTouchUpInside;
            FilterView.ResetButtonTouchUpInside = FilterViewResetButtonTouchUpInside;
            FilterView.UpdateVendorsTypeList(vendorTypesList);
            View.AddSubview(FilterView);
        }

        /// <summary>
        /// Opens the vendor-type filter popup.
        /// </summary>
        Task FilterBtnClick(bool animated, bool isRenewalDirectory)
        {
            FilterView.Hidden = false;
            View.BringSubviewToFront(FilterView);
            return Task.CompletedTask;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITableView DirectoryTableView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton FilterButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        internal UITextField SearchTextField { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView SearchView { get; set; }

        [Action("CloseBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        private void CloseBtn_TouchedUp(UIButton sender)
        {
            NavigationController.PopViewController(true);
        }

        [Action("FilterButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        private async void FilterButton_TouchUpInside(UIButton sender)
        {
            await FilterBtnClick(false, isRenewalDirectory:true);
        }

        [Action("SearchBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        private async void SearchBtn_TouchedUp(UIButton sender)
        {
            SearchTextField.ResignFirstResponder();
            searchBtnClick = true;
            if (Reachability.IsInternetConnectionAvailable())
            {
                searchKey = SearchTextField.Text;
                directoryList.Data = new List<DirectoryDataListModel>();
                FilterModel.DirectoryFilterModel.FilterKey = searchKey;
                FilterModel.DirectoryFilterModel.VendorTypeId = vendorTypeId;
                CommonMethods.ShowLoading();
                await GetAllDirectories(FilterModel.DirectoryFilterModel,0);
               
                searchBtnClick = false;
            }
            else
            {
                InvokeWithTimer.Invoke(() => { $"No internet".ToErrorToast(); }, .1);
            }
        }

        [GeneratedCode("iOS Designer", "1.0")]
        private void ReleaseDesignerOutlets()
        {
            if (DirectoryTableView != null)
            {
                DirectoryTableView.Dispose();
                DirectoryTableView = null;
            }

            if (FilterButton != null)
            {
                FilterButton.Dispose();
                FilterButton = null;
            }

            if (SearchTextField != null)
            {
                SearchTextField.Dispose();
                SearchTextField = null;
            }

            if (SearchView != null)
            {
                SearchView.Dispose();
                SearchView = null;
            }
        }
    }

}
