using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using SDWebImage;
using UIKit;
using WorkOrder.iOS.TableSource;
using WorkOrder.iOS.Views;
using WorkOrder.Models;
using static WorkOrder.iOS.Views.FilterView;

namespace WorkOrder.iOS.ViewControllers
{
    [Register("WorkOrderViewController")]
    public partial class WorkOrderViewController : BaseViewController
    {
        #region Private Variable

        UIView noInternetView;
        UIView somethingWentWrongView;

        WorkOrderApiModel workOrderAssignedToMeList;
        WorkOrderApiModel workOrderAssignedToAllList;
        List<AddWorkOrderCategoriesList> addWorkOrderFilterCategoryList;
        List<AddWorkOrderFacilitiesList> addWorkOrderFilterFacilityList;
        List<AddWorkOrderAssigneesList> companyAssigneesList;
        List<WorkOrder.Models.ServerResponses.CreatedByUserModel> companyCreatedByUsersList;

        UIView backGroundView;

        List<int?> category;
        List<int?> facility;
        List<int?> unit;
        List<string> assignee;
        List<string> creatorId;
        string SearchKey;

        bool isAllWorkorderTabSelected;

        const int listStartIndex = 0;
        const int listPaginationLimit = 25;

        bool assignedToMeCall;
        bool assignedToAllCall;

        bool filterIsOpened = false;
        bool searchButtonClick = false;

        FilterView filterView;

        bool isSwitchingTab;
        bool filterButtonClick;
        bool filterPopupResetBtnClick;

        WorkOrderAssignedToMeTableSource workOrderAssignedToMeTableSource;
        WorkOrderAssignedToAllTableSource workOrderAssignedToAllTableSource;

        int recordFilteredForAssignedToAllWorkOrder;
        int recordFilteredForAssignedToMeWorkOrder;

        public UITextField TextField { get; }

        public int RecordFilteredForAssignedToAllWorkOrder
        {
            set
            {
                recordFilteredForAssignedToAllWorkOrder = value;
                SendTextUsingCustomAction($"{value}");
            }
        }

        public int RecordFilteredForAssignedToMeWorkOrder
        {
            set
            {
                recordFilteredForAssignedToMeWorkOrder = value;
                SendTextUsingCustomAction($"{value}");
            }
        }

        #endregion

        #region Override Methods

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            backGroundView = new UIView(new CGRect(0, 0, UIScreen.MainScreen.Bounds.Size.Width,
                UIScreen.MainScreen.Bounds.Size.Height))
            {
                Hidden = true,
                BackgroundColor = UIColor.White
            };
            backGroundView.Layer.ZPosition = 1;
            var indicator =
                new UIActivityIndicatorView(new CGRect(UIScreen.MainScreen.Bounds.Width / 2 - 25, 0, 50, 50))
                {
                    ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.WhiteLarge,
                    Color = UIColor.FromRGB(1, 87, 155)
                };
            backGroundView.AddSubview(indicator);
            View.AddSubview(backGroundView);

            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                backGroundView.Hidden = true;
                AddNoInternetView();
                return;
            }

            SearchView.Hidden = true;

            backGroundView.Hidden = false;

            indicator.StartAnimating();

            indicator.Frame = new CGRect(UIScreen.MainScreen.Bounds.Width / 2 - 25,
                UIScreen.MainScreen.Bounds.Height / 2 - 25, 50, 50);

            isSwitchingTab = false;
            filterButtonClick = false;
            filterPopupResetBtnClick = false;

            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                noInternetView.Hidden = false;
                return;
            }

            isAllWorkorderTabSelected = false;
            ReloadTableDataAsync();

            SearchTextField.ShouldReturn += delegate
            {
                SearchButton_TouchedUp(null);
                return true;
            };
        }

        void AddNoInternetView()
        {
            noInternetView = new UIView(new CGRect(0, 0, UIScreen.MainScreen.Bounds.Size.Width,
                UIScreen.MainScreen.Bounds.Size.Height));
            noInternetView.BackgroundColor = UIColor.White;
            noInternetView.Layer.ZPosition = 1;
            var tryAgainButton = new UIButton(UIButtonType.Custom);
            tryAgainButton.SetTitle(AppStrings.TryAgainButtonText, UIControlState.Normal);
            tryAgainButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
            tryAgainButton.Frame = new CGRect(UIScreen.MainScreen.Bounds.Width / 2 - 50,
                UIScreen.MainScreen.Bounds.Height / 2 - 20
                , 100, 40);
            tryAgainButton.BackgroundColor = UIColor.FromRGB(1, 87, 155);
            tryAgainButton.ClipsToBounds = true;
            tryAgainButton.Layer.CornerRadius = 12;
            tryAgainButton.TouchUpInside += TryAgainButtonClicked;
            var noInternetLabel = new UILabel(new CGRect(UIScreen.MainScreen.Bounds.Width / 2 - 150,
                UIScreen.MainScreen.Bounds.Height / 2 - 100
                , 300, 40));
            noInternetLabel.TextColor = UIColor.Black;
            noInternetLabel.ClipsToBounds = true;
            noInternetLabel.BackgroundColor = UIColor.White;
            noInternetLabel.Text = AppStrings.NoInterNetConnectionText;
            noInternetLabel.TextAlignment = UITextAlignment.Center;
            noInternetView.AddSubview(tryAgainButton);
            noInternetView.AddSubview(noInternetLabel);
            View.AddSubview(noInternetView);
        }

        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            backGroundView.Hidden = false;
            if (!AppDelegate.IsInternetConnectionAvailable)
                return;

            noInternetView.Hidden = true;

            var result = await workOrderApi.GetWorkOrderAssignedToMe();

            if (result.ResultObject?.Results != null)
            {
                workOrderAssignedToMeList = result.ResultObject;
            }

            var workOrderGetFilterValuesResult = await workOrderApi.GetFilterCategories();

            if (workOrderGetFilterValuesResult.ResultObject != null)
            {
                addWorkOrderFilterCategoryList = workOrderGetFilterValuesResult.ResultObject;
            }

            var workOrderGetFilterFacilitiesValuesResult = await workOrderApi.GetFilterFacilities();

            if (workOrderGetFilterFacilitiesValuesResult.ResultObject != null)
            {
                addWorkOrderFilterFacilityList = workOrderGetFilterFacilitiesValuesResult.ResultObject;
            }

            var workOrderGetFilterAssigneesValuesResult = await workOrderApi.GetFilterAssignee();

            if (workOrderGetFilterAssigneesValuesResult.ResultObject != null)
            {
                companyAssigneesList = workOrderGetFilterAssigneesValuesResult.ResultObject;
            }

            var workOrderGetFilterCustomerAdmin = await workOrderApi.GetCompanyCustomerAdmin();

            if (workOrderGetFilterCustomerAdmin.ResultObject != null)
            {
                companyCreatedByUsersList = workOrderGetFilterCustomerAdmin.ResultObject;
            }

            isAllWorkorderTabSelected = false;
            ReloadTableDataAsync();

            backGroundView.Hidden = true;
            if (AppDelegate.IsFromDeepLink)
            {
                AppDelegate.IsFromDeepLink = false;
            }
            else
            {
                MyWorkOrder_TouchedUp(AssignedToMeButton);
            }

            SearchTextField.ShouldReturn += delegate
            {
                SearchButton_TouchedUp(null);
                return true;
            };
        }

        public override async void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            var loginResponse = await loginApi.GetProfile();

            if (!loginResponse.IsSuccess)
            {
                return;
            }

            UIApplication.SharedApplication.StatusBarHidden = false;

            if (!AppDelegate.IsInternetConnectionAvailable)
                ViewDidLoad();
            if (AppDelegate.IsFromDeepLink)
            {
                var workOrderDetailsViewController =
                    AppDelegate.GetViewController(AppStrings.WorkOrderStoryboard, AppStrings.WorkOrderDetailsView) as
                        WorkOrderDetailsViewController;
                NavigationController.PushViewController(workOrderDetailsViewController, true);
                AppDelegate.Items = null;
            }

            filterPopupResetBtnClick = false;
        }

        void ResetFilterAndSearchField()
        {
            SearchTextField.Text = string.Empty;
            category = null;
            facility = null;
            unit = null;
            assignee = null;
            creatorId = null;
        }

        void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            workOrderApi.HttpClient.CancelPendingRequests();
            backGroundView.Hidden = true;
            SearchView.Hidden = true;
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
        }

        async void FilterViewResetButtonTouchUpInside(object sender, EventArgs e)
        {
            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                noInternetView.Hidden = false;
                AppDelegate.ShowErrorAlert(AppStrings.NoInterNetConnectionText);
                return;
            }

            if (isAllWorkorderTabSelected)
            {
                HttpWorkOrderAssignedToAllList();
            }
            else
            {
                HttpWorkOrderAssignedToMeList();
            }

            var workOrderGetFilterValuesResult = await workOrderApi.GetFilterCategories();

            if (workOrderGetFilterValuesResult.ResultObject != null)
            {
                addWorkOrderFilterCategoryList = workOrderGetFilterValuesResult.ResultObject;
            }

            var workOrderGetFilterFacilitiesValuesResult = await workOrderApi.GetFilterFacilities();

            if (workOrderGetFilterFacilitiesValuesResult.ResultObject != null)
            {
                addWorkOrderFilterFacilityList = workOrderGetFilterFacilitiesValuesResult.ResultObject;
            }

            var workOrderGetFilterAssigneesValuesResult = await workOrderApi.GetFilterAssignee();

            if (workOrderGetFilterAssigneesValuesResult.ResultObject != null)
            {
                companyAssigneesList = workOrderGetFilterAssigneesValuesResult.ResultObject;
            }

            var workOrderGetFilterCustomerAdmin = await workOrderApi.GetCompanyCustomerAdmin();

            if (workOrderGetFilterCustomerAdmin.ResultObject != null)
            {
                companyCreatedByUsersList = workOrderGetFilterCustomerAdmin.ResultObject;
            }

            ResetFilterAndSearchField();
        }

        async void FilterViewFilterApplied(object sender, WorkOrderAppliedFilterResultModel idList)
        {
            searchButtonClick = false;

            backGroundView.Hidden = false;

            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                noInternetView.Hidden = false;

                AppDelegate.ShowErrorAlert(AppStrings.NoInterNetConnectionText);
                return;
            }

            var result = await workOrderApi.GetFilterApply(idList.Categories, idList.Facilities, idList.Assignees,
                idList.CreatedByUsers, idList.UnitsList, idList.SearchKey, listStartIndex, listPaginationLimit);

            if (idList.Categories.Count == 0 && idList.Facilities.Count == 0 && idList.Assignees.Count == 0)
            {
                if (isAllWorkorderTabSelected)
                {
                    CheckFilter(result, AppStrings.NoWorkorderToAllTableText);
                }
                else
                {
                    CheckFilter(result, AppStrings.NoWorkorderToMeTableText);
                }
            }
            else
            {
                if (isAllWorkorderTabSelected)
                {
                    CheckFilter(result, AppStrings.NoWorkorderToAllTableText);
                }
                else
                {
                    CheckFilter(result, AppStrings.NoWorkorderToMeTableText);
                }
            }

            backGroundView.Hidden = true;

            ResetFilterAndSearchField();

            searchButtonClick = false;
        }

        void FilterViewCancelButtonTouchUpInside(object sender, EventArgs e)
        {
            filterIsOpened = false;
        }

        #endregion

        #region Methods

        void AddSomethingWentWrongView()
        {
            somethingWentWrongView = new UIView(new CGRect(0, 0, UIScreen.MainScreen.Bounds.Size.Width,
                UIScreen.MainScreen.Bounds.Size.Height));
            somethingWentWrongView.BackgroundColor = UIColor.White;
            somethingWentWrongView.Layer.ZPosition = 1;
            var tryAgainButton = new UIButton(UIButtonType.Custom);
            tryAgainButton.SetTitle(AppStrings.TryAgainButtonText, UIControlState.Normal);
            tryAgainButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
            tryAgainButton.Frame = new CGRect(UIScreen.MainScreen.Bounds.Width / 2 - 50,
                UIScreen.MainScreen.Bounds.Height / 2 - 20
                , 100, 40);
            tryAgainButton.BackgroundColor = UIColor.FromRGB(1, 87, 155);
            tryAgainButton.ClipsToBounds = true;
            tryAgainButton.Layer.CornerRadius = 12;
            tryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;
            var noInternetLabel = new UILabel(new CGRect(UIScreen.MainScreen.Bounds.Width / 2 - 150,
                UIScreen.MainScreen.Bounds.Height / 2 - 100
                , 300, 40));
            noInternetLabel.TextColor = UIColor.Black;
            noInternetLabel.ClipsToBounds = true;
            noInternetLabel.BackgroundColor = UIColor.White;
            noInternetLabel.Text = AppStrings.SomethingWentWrong;
            noInternetLabel.TextAlignment = UITextAlignment.Center;
            somethingWentWrongView.AddSubview(tryAgainButton);
            somethingWentWrongView.AddSubview(noInternetLabel);
            View.AddSubview(somethingWentWrongView);
        }

        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            backGroundView.Hidden = false;

            var loginResponse = await loginApi.GetProfile();

            if (!loginResponse.IsSuccess)
            {
                if (!AppDelegate.IsInternetConnectionAvailable)
                    ViewDidLoad();
                somethingWentWrongView.Hidden = true;
                return;
            }

            UIApplication.SharedApplication.StatusBarHidden = false;
            somethingWentWrongView.Hidden = true;

            if (workOrderAssignedToMeList == null && workOrderAssignedToAllList == null)
            {
                ResetFilterAndSearchField();

                if (isAllWorkorderTabSelected)
                {
                    HttpWorkOrderAssignedToAllList();
                }

                else
                {
                    HttpWorkOrderAssignedToMeList();
                }

                var result = await workOrderApi.GetWorkOrderAssignedToMe();

                if (result.ResultObject?.Results != null)
                {
                    workOrderAssignedToMeList = result.ResultObject;

                    if (workOrderAssignedToMeList == null)
                    {
                        await workOrderApi.GetWorkOrderAssignedToMe();
                    }
                    else
                    {
                        workOrderAssignedToMeTableSource = new WorkOrderAssignedToMeTableSource(this,
                            workOrderAssignedToMeList.Results, workOrderAssignedToMeList.TotalCount,
                            workOrderAssignedToMeList.Results.Count, listStartIndex, listPaginationLimit, this);
                        workOrderAssignedToMeTableSource.HttpPaginationWorkOrderAssignedToMeList(new WorkOrderApi(),
                            0, 25);

                        workOrderAssignedToMeTableSource.HttpWorkOrderAssignedToMeFilterResult(0, listStartIndex,
                            listPaginationLimit);
                        WorkOrderTableView.Source = workOrderAssignedToMeTableSource;
                        MyWorkOrder_TouchedUp(AssignedToMeButton);
                    }
                }
            }
            else
            {
                SearchView.Hidden = false;
                if (isAllWorkorderTabSelected)
                {
                    var searchTextCount = (workOrderAssignedToAllList.Results.Count);
                    if (category == null &&
                        facility == null &&
                        unit == null &&
                        assignee == null &&
                        creatorId == null &&
                        string.IsNullOrEmpty(SearchKey) && workOrderAssignedToAllList.Results.Count == 0 ||
                        searchTextCount == 0)
                    {
                        TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoWorkorderToAllTableText);
                        WorkOrderTableView.ReloadData();
                    }
                    else
                        TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoRecordsMatch, "",
                            UIColor.FromRGB(153, 153, 153));
                    WorkOrderTableView.UserInteractionEnabled = true;
                    if (AppDelegate.IsFromDeepLink)
                    {
                        isAllWorkorderTabSelected = true;
                        AllWorkOrder_TouchedUp(AllWorkOrderBtn);
                        AppDelegate.IsFromDeepLink = false;
                    }
                    else
                    {
                        AllWorkOrder_TouchedUp(AllWorkOrderBtn);
                    }
                }
                else
                {
                    var searchTextCount = (workOrderAssignedToMeList.Results.Count);
                    if (category == null
                        && facility == null
                        && unit == null &&
                        assignee == null &&
                        creatorId == null &&
                        string.IsNullOrEmpty(SearchKey) && workOrderAssignedToMeList.Results.Count == 0 ||
                        searchTextCount == 0)
                    {
                        TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoWorkorderToMeTableText);
                        WorkOrderTableView.ReloadData();
                    }
                    else
                        TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoRecordsMatch, "",
                            UIColor.FromRGB(153, 153, 153));

                    WorkOrderTableView.UserInteractionEnabled = true;
                    if (AppDelegate.IsFromDeepLink)
                    {
                        isAllWorkorderTabSelected = false;
                        AppDelegate.IsFromDeepLink = false;
                    }
                    else
                    {
                        MyWorkOrder_TouchedUp(AssignedToMeButton);
                    }
                }
            }

            backGroundView.Hidden = true;
        }

        void ReloadTableDataAsync()
        {
        }

        #endregion

        #region Actions

        partial void AddWorkOrderBtn_TouchedUp(UIButton sender)
        {
        }

        partial void AllWorkOrder_TouchedUp(UIButton sender)
        {
            isSwitchingTab = true;
            ResetFilterAndSearchField();

            backGroundView.Hidden = false;
            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                noInternetView.Hidden = false;
                AppDelegate.ShowErrorAlert(AppStrings.NoInterNetConnectionText);
                return;
            }

            FilterView(false);
            SearchCloseBtn_TouchedUp(null);

            AssignedToMeButton.SetTitleColor(UIColor.Gray, UIControlState.Normal);
            AllWorkOrderView.BackgroundColor = UIColor.FromRGB(1, 87, 155);
            AllWorkOrderBtn.SetTitleColor(UIColor.Black, UIControlState.Normal);

            MyWorkOrderView.BackgroundColor = UIColor.Gray;
            AllWorkOrderView.BackgroundColor = UIColor.FromRGB(1, 87, 155);

            AppDelegate.IsFromDeepLink = false;

            workOrderAssignedToAllTableSource = null;
            isAllWorkorderTabSelected = true;
            HttpWorkOrderAssignedToAllList();

            if (workOrderAssignedToAllList?.Results != null)
            {
                workOrderAssignedToAllTableSource = new WorkOrderAssignedToAllTableSource(this,
                    workOrderAssignedToAllList.Results, workOrderAssignedToAllList.TotalCount,
                    workOrderAssignedToAllList.Results.Count,
                    listStartIndex, listPaginationLimit, this);
                workOrderAssignedToAllTableSource.HttpPaginationWorkOrderAssignedToAllList(new WorkOrderApi(), 0,
                    listPaginationLimit);
                workOrderAssignedToAllTableSource.HttpWorkOrderAssignedToAllFilterResult(0, listStartIndex,
                    listPaginationLimit);

                WorkOrderTableView.Source = workOrderAssignedToAllTableSource;
                WorkOrderTableView.ReloadData();

                if (workOrderAssignedToAllList.Results.Count == 0)
                {

                    TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoWorkorderToAllTableText);
                    WorkOrderTableView.ReloadData();
                }
                else
                {
                    TableMessageHelper.HideMessage(WorkOrderTableView);
                    WorkOrderTableView.ReloadData();
                }
            }

            backGroundView.Hidden = true;

            isSwitchingTab = false;
        }

        partial void FilterButton_TouchedUp(UIButton sender)
        {
            filterButtonClick = true;
            filterIsOpened = true;
            searchButtonClick = false;
            if (isAllWorkorderTabSelected)
            {
                FilterView(true);
            }
            else
            {
                FilterView(false);
            }

            SearchCloseBtn_TouchedUp(null);
            filterButtonClick = false;
        }

        partial void MyWorkOrder_TouchedUp(UIButton sender)
        {
            if (filterView != null)
            {
                filterView.Hidden = true;
            }

            if (restApi.HttpClient.IsCanceled)
            {
                restApi.HttpClient.IsCanceled = false;
                SomethingWentWrongTryAgainButtonClicked(this, EventArgs.Empty);
                SearchTextField.Text = null;
            }

            isSwitchingTab = true;

            backGroundView.Hidden = false;

            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                noInternetView.Hidden = false;
                AppDelegate.ShowErrorAlert(AppStrings.NoInterNetConnectionText);
                return;
            }

            AllWorkOrderView.BackgroundColor = UIColor.Gray;
            AssignedToMeButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
            AllWorkOrderBtn.SetTitleColor(UIColor.Gray, UIControlState.Normal);
            MyWorkOrderView.BackgroundColor = UIColor.FromRGB(1, 87, 155);
            AppDelegate.IsFromDeepLink = false;

            isAllWorkorderTabSelected = false;
            HttpWorkOrderAssignedToMeList();

            var workOrderAssignedToMeTableSource = new WorkOrderAssignedToMeTableSource(this,
                workOrderAssignedToMeList?.Results, workOrderAssignedToMeList.TotalCount,
                workOrderAssignedToMeList.Results.Count,
                listStartIndex, listPaginationLimit, this);
            workOrderAssignedToMeTableSource.HttpPaginationWorkOrderAssignedToMeList(new WorkOrderApi(),
                0, 25);
            workOrderAssignedToMeTableSource.HttpWorkOrderAssignedToMeFilterResult(0, listStartIndex,
                listPaginationLimit);
            WorkOrderTableView.Source = workOrderAssignedToMeTableSource;
            if (workOrderAssignedToMeTableSource.WorkOrderAssignedToMeList.Count == 0)
            {
                TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoWorkorderToMeTableText);
                WorkOrderTableView.ReloadData();
            }
            else
            {
                TableMessageHelper.HideMessage(WorkOrderTableView);
                WorkOrderTableView.ReloadData();
            }

            backGroundView.Hidden = true;

            isSwitchingTab = false;
        }

        partial void RefreshButton_TouchedUp(UIButton sender)
        {
            if (filterIsOpened)
            {
                return;
            }

            isSwitchingTab = true;

            ResetFilterAndSearchField();

            backGroundView.Hidden = false;

            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                noInternetView.Hidden = false;
                AppDelegate.ShowErrorAlert(AppStrings.NoInterNetConnectionText);
                return;
            }

            if (isAllWorkorderTabSelected)
            {
                AllWorkOrderView.BackgroundColor = UIColor.FromRGB(1, 87, 155);
                AssignedToMeButton.SetTitleColor(UIColor.Gray, UIControlState.Normal);
                AllWorkOrderBtn.SetTitleColor(UIColor.Black, UIControlState.Normal);
                MyWorkOrderView.BackgroundColor = UIColor.Gray;
                AllWorkOrderView.BackgroundColor = UIColor.FromRGB(1, 87, 155);
                isAllWorkorderTabSelected = true;
                HttpWorkOrderAssignedToAllList();

                var workOrderAssignedToAllTableSource = new WorkOrderAssignedToAllTableSource(this,
                    workOrderAssignedToAllList?.Results, workOrderAssignedToAllList.TotalCount,
                    workOrderAssignedToAllList.Results.Count,
                    listStartIndex, listPaginationLimit, this);
                workOrderAssignedToAllTableSource.HttpPaginationWorkOrderAssignedToAllList(new WorkOrderApi(), 0,
                    listPaginationLimit);

                workOrderAssignedToAllTableSource.HttpWorkOrderAssignedToAllFilterResult(0, listStartIndex,
                    listPaginationLimit);
                WorkOrderTableView.Source = workOrderAssignedToAllTableSource;
                WorkOrderTableView.ReloadData();

                if (workOrderAssignedToAllList.Results.Count == 0)
                {

                    TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoWorkorderToAllTableText);
                    WorkOrderTableView.ReloadData();
                }
                else
                {
                    TableMessageHelper.HideMessage(WorkOrderTableView);
                    WorkOrderTableView.ReloadData();
                }
            }
            else
            {
                AssignedToMeButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                AllWorkOrderView.BackgroundColor = UIColor.Gray;
                AllWorkOrderBtn.SetTitleColor(UIColor.Gray, UIControlState.Normal);
                MyWorkOrderView.BackgroundColor = UIColor.FromRGB(1, 87, 155);

                isAllWorkorderTabSelected = false;
                HttpWorkOrderAssignedToMeList();

                var workOrderAssignedToMeTableSource = new WorkOrderAssignedToMeTableSource(this,
                    workOrderAssignedToMeList?.Results, workOrderAssignedToMeList.TotalCount,
                    workOrderAssignedToMeList.Results.Count,
                    listStartIndex, listPaginationLimit, this);
                workOrderAssignedToMeTableSource.HttpPaginationWorkOrderAssignedToMeList(new WorkOrderApi(),
                    0, 25);
                workOrderAssignedToMeTableSource.HttpWorkOrderAssignedToMeFilterResult(0, listStartIndex,
                    listPaginationLimit);
                WorkOrderTableView.Source = workOrderAssignedToMeTableSource;
                if (workOrderAssignedToMeTableSource.WorkOrderAssignedToMeList.Count == 0)
                {
                    TableMessageHelper.DisplayMessage(WorkOrderTableView, AppStrings.NoWorkorderToMeTableText);
                    WorkOrderTableView.ReloadData();
                }
                else
                {
                    TableMessageHelper.HideMessage(WorkOrderTableView);
                    WorkOrderTableView.ReloadData();
                }
            }

            backGroundView.Hidden = true;

            isSwitchingTab = false;
        }

        partial void SearchButton_TouchedUp(UIButton sender)
        {
            searchButtonClick = true;
            filterIsOpened = true;
            if (filterView != null)
            {
                filterView.Hidden = true;
            }
        }

        partial void SearchCloseBtn_TouchedUp(UIButton sender)
        {
            SearchTextField.EndEditing(true);
            UIView.Animate(0.5, () =>
            {
                SearchView.Hidden = true;
            });
        }

        #endregion

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton AllWorkOrderBtn { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView AllWorkOrderView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton AssignedToMeButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView MyWorkOrderView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITextField SearchTextField { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView SearchView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITableView WorkOrderTableView { get; set; }

        [Action("AddWorkOrderBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void AddWorkOrderBtn_TouchedUp(UIButton sender);

        [Action("AllWorkOrder_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void AllWorkOrder_TouchedUp(UIButton sender);

        [Action("FilterButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void FilterButton_TouchedUp(UIButton sender);

        [Action("MyWorkOrder_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void MyWorkOrder_TouchedUp(UIButton sender);

        [Action("RefreshButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void RefreshButton_TouchedUp(UIButton sender);

        [Action("SearchButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void SearchButton_TouchedUp(UIButton sender);

        [Action("SearchCloseBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void SearchCloseBtn_TouchedUp(UIButton sender);

        void ReleaseDesignerOutlets()
        {
            if (AllWorkOrderBtn != null)
            {
                AllWorkOrderBtn.Dispose();
                AllWorkOrderBtn = null;
            }

            if (AllWorkOrderView != null)
            {
                AllWorkOrderView.Dispose();
                AllWorkOrderView = null;
            }

            if (AssignedToMeButton != null)
            {
                AssignedToMeButton.Dispose();
                AssignedToMeButton = null;
            }

            if (MyWorkOrderView != null)
            {
                MyWorkOrderView.Dispose();
                MyWorkOrderView = null;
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

            if (WorkOrderTableView != null)
            {
                WorkOrderTableView.Dispose();
                WorkOrderTableView = null;
            }
        }
    }
}
