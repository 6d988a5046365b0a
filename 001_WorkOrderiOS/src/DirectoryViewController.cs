using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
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

            DirectoryTableView.Layer.CornerRadius = 5;
            SearchView.Layer.BorderWidth = .5f;
            SearchView.Layer.BorderColor = UIColor.LightGray.CGColor;
            SearchTextField.ReturnKeyType = UIReturnKeyType.Search;
            SearchTextField.ShouldReturn = (textField) =>
                                           {
                                               NavigationController.ResignFirstResponder();
               
                                               return true;};

            noInternetView.Hidden = true;
            directoryList = new DirectoryApiModel();
            directoryList.Data = new List<DirectoryDataListModel>();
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
            CancelToken = new System.Threading.CancellationToken(true);
            Loader.Loading.Dismiss();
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

            PhoneCallHelper.ConvertNumberIfVirtual(new PhoneCallOptions(this, callItem));
        }

        internal void EmailVendor(DirectoryDataListModel emailItem)
        {
            if(emailItem != null && !string.IsNullOrEmpty(emailItem.EmailAddress))
            {
                NavigationController.PresentViewController(CommonMethods.MailController(emailItem.EmailAddress), true, null);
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
                if (NetworkStatus.IsConnected())
                {
                    DirectoryTableView.ScrollRectToVisible(new CGRect(1, 1, 1, 1), true);
                    FilterModel.DirectoryFilterModel.AverageCostRangeId = e;
                    FilterModel.DirectoryFilterModel.VendorTypeId = vendorTypeId;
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
                if (NetworkStatus.IsConnected())
                {
                    FilterModel.DirectoryFilterModel.AverageCostRangeId = FilterModel.DefaultAverageCostRangeId;
                    FilterModel.DirectoryFilterModel.VendorTypeId = FilterModel.DefaultVendorTypeId;
                    FilterModel.DirectoryFilterModel.CompletionCountRangeIdLowerBound = FilterModel.DefaultZero;
                    FilterModel.DirectoryFilterModel.CompletionCountRangeIdUpperBound = FilterModel.DefaultInfinity;
                    FilterModel.DirectoryFilterModel.WorkOrderPaidCountRangeIdLowerBound = FilterModel.DefaultZero;
                    FilterModel.DirectoryFilterModel.WorkOrderPaidCountRangeIdUpperBound = FilterModel.DefaultInfinity;
                    FilterModel.DirectoryFilterModel.OverallCountRangeIdLowerBound = FilterModel.DefaultZero;
                    FilterModel.DirectoryFilterModel.OverallCountRangeIdUpperBound = FilterModel.DefaultInfinity;
                    FilterModel.DirectoryFilterModel.RatingCountRangeIdLowerBound = FilterModel.DefaultZero;
                    FilterModel.DirectoryFilterModel.RatingCountRangeIdUpperBound = FilterModel.DefaultInfinity;
                    FilterModel.DirectoryFilterModel.VendorScoreCountRangeIdLowerBound = FilterModel.DefaultVendorScore;
                    FilterModel.DirectoryFilterModel.VendorScoreCountRangeIdUpperBound = FilterModel.DefaultInfinity;
                    FilterModel.DirectoryFilterModel.PriceOptimizerCountRangeIdLowerBound = FilterModel.DefaultPriceOptimizer;
                    FilterModel.DirectoryFilterModel.PriceOptimizerCountRangeIdUpperBound = FilterModel.DefaultInfinity;

                    var filterSelectionView = FilterView.Subviews[FilterView.Subviews.Length - 1] as DirectoryFilterView;
                    filterSelectionView.VendorTypeSelectionView.FilterBtn.SetTitle(RenewalResource.VendorTypeAll, UIControlState.Normal);

                    filterSelectionView.AverageWorkorderCostSelectionView.Minimum = FilterModel.DefaultZero;
                    filterSelectionView.AverageWorkorderCostSelectionView.Maximum = 300;
                    filterSelectionView.AverageWorkorderCostSelectionView.LowerValue = 0;
                    filterSelectionView.AverageWorkorderCostSelectionView.UpperValue = 300;
                    filterSelectionView.AverageWorkorderCostSelectionView.AttributedText = CommonMethods.FilterLabelName(RenewalResource.AverageWorkOrderCost + " " + RenewalResource.LowerBoundDefaultAvg + " - " + RenewalResource.UpperBoundDefaultAvg + "+");

                    filterSelectionView.CompletedCountSelectionView.Minimum = FilterModel.DefaultZero;
                    filterSelectionView.CompletedCountSelectionView.Maximum = 300;
                    filterSelectionView.CompletedCountSelectionView.LowerValue = 0;
                    filterSelectionView.CompletedCountSelectionView.UpperValue = 300;
                    filterSelectionView.CompletedCountSelectionView.AttributedText = CommonMethods.FilterLabelName(RenewalResource.CompletedWorkOrders + " #" + FilterModel.DefaultZero + " - #" + FilterModel.DefaultInfinity + "+");

                    filterSelectionView.PaidCountSelectionView.Minimum = FilterModel.DefaultZero;
                    filterSelectionView.PaidCountSelectionView.Maximum = 300;
                    filterSelectionView.PaidCountSelectionView.LowerValue = 0;
                    filterSelectionView.PaidCountSelectionView.UpperValue = 300;
                    filterSelectionView.PaidCountSelectionView.AttributedText = CommonMethods.FilterLabelName(RenewalResource.PaidWorkOrders + " #" + FilterModel.DefaultZero + " - #" + FilterModel.DefaultInfinity + "+");

                    filterSelectionView.AllCountSelectionView.Minimum = FilterModel.DefaultZero;
                    filterSelectionView.AllCountSelectionView.Maximum = 300;
                    filterSelectionView.AllCountSelectionView.LowerValue = 0;
                    filterSelectionView.AllCountSelectionView.UpperValue = 300;
                    filterSelectionView.AllCountSelectionView.AttributedText = CommonMethods.FilterLabelName(RenewalResource.AllWorkOrders + " #" + FilterModel.DefaultZero + " - #" + FilterModel.DefaultInfinity + "+");

                    filterSelectionView.RatingsCountSelectionView.Minimum = FilterModel.DefaultZero;
                    filterSelectionView.RatingsCountSelectionView.Maximum = 300;
                    filterSelectionView.RatingsCountSelectionView.LowerValue = 0;
                    filterSelectionView.RatingsCountSelectionView.UpperValue = 300; 
                    filterSelectionView.RatingsCountSelectionView.AttributedText = CommonMethods.FilterLabelName(RenewalResource.RatingsCount + " #" + FilterModel.DefaultZero + " - #" + FilterModel.DefaultInfinity + "+");

                    filterSelectionView.VendorScoreSelectionView.Minimum = FilterModel.DefaultZero;
                    filterSelectionView.VendorScoreSelectionView.Maximum = 300;
                    filterSelectionView.VendorScoreSelectionView.LowerValue = (decimal)FilterModel.DefaultVendorScore;
                    filterSelectionView.VendorScoreSelectionView.UpperValue = (decimal)FilterModel.DefaultInfinity;
                    filterSelectionView.VendorScoreSelectionView.AttributedText = CommonMethods.FilterLabelName(RenewalResource.VendorScore + " " + FilterModel.DefaultVendorScore + " - " + FilterModel.DefaultInfinity + "+");

                    filterSelectionView.PriceOptimizerPercentCountSelectionView.Minimum = FilterModel.DefaultPriceOptimizer;
                    filterSelectionView.PriceOptimizerPercentCountSelectionView.Maximum = 300;
                    filterSelectionView.PriceOptimizerPercentCountSelectionView.LowerValue = FilterModel.DefaultPriceOptimizer;
                    filterSelectionView.PriceOptimizerPercentCountSelectionView.UpperValue = (decimal)FilterModel.DefaultInfinity;
                    filterSelectionView.PriceOptimizerPercentCountSelectionView.AttributedText = CommonMethods.FilterLabelName(RenewalResource.PriceOptimizerTitle + " " + FilterModel.DefaultPriceOptimizer + " - " + FilterModel.DefaultInfinity + "+");

                    FilterView.FilterResetButton.Hidden = true;

                    CommonMethods.ShowLoading();
                    await GetAllDirectories(FilterModel.DirectoryFilterModel,0);
                    if (directoryList.Data.Count > 0)
                    {
                        DirectoryTableView.ScrollRectToVisible(new CGRect(1, 1, 1, 1), true);
                    }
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

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITableView DirectoryTableView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton FilterButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITextField SearchTextField { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView SearchView { get; set; }

        [Action("CloseBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        private void CloseBtn_TouchedUp(UIButton sender)
        {
            ViewController.NavigationController.PopViewController(true);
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
            ViewController.NavigationController.ResignFirstResponder();
            searchBtnClick = true;
            if (NetworkStatus.IsConnected())
            {
                searchKey = SearchTextField.Text;
                directoryList.Data = new List<DirectoryDataListModel>();
                FilterModel.DirectoryFilterModel.Search = searchKey;
                FilterModel.DirectoryFilterModel.MarketId = CommonMethods.MarketUserSelected;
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
