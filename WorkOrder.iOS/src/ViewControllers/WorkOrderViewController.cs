using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using SDWebImage;
using UIKit;
using WorkOrder.iOS.TableSource;
using WorkOrder.iOS.Views;
using WorkOrder.Constants;
using WorkOrder.Models;
using WorkOrder.Services;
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
        List<AppConstants.WorkOrderStatus> status;
        List<AppConstants.WorkOrderPriority> priority;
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
            }
        }

        public int RecordFilteredForAssignedToMeWorkOrder
        {
            set
            {
                recordFilteredForAssignedToMeWorkOrder = value;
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
            AddNoInternetView();
            noInternetView.Hidden = AppDelegate.IsInternetConnectionAvailable;

            if (!AppDelegate.IsInternetConnectionAvailable)
            {
                backGroundView.Hidden = true;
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

            var result = await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToMe(CreateFilterModel(listStartIndex, listPaginationLimit));

            if (result.Data?.Data != null)
            {
                workOrderAssignedToMeList = result.Data;
            }

            await LoadFilterChoicesAsync();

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

            var loginResponse = await AppDelegate.LoginManager.GetProfile(AppDelegate.SharedPreferences.NameId);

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
                        WorkOrderDetailViewController;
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
            status = null;
            priority = null;
        }

        void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            CancellationTokenSource?.Cancel();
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

            ResetFilterAndSearchField();
            if (isAllWorkorderTabSelected)
            {
                AllWorkOrder_TouchedUp(AllWorkOrderBtn);
            }
            else
            {
                MyWorkOrder_TouchedUp(AssignedToMeButton);
            }

            await LoadFilterChoicesAsync();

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

            filterIsOpened = false;
            filterView.Hidden = true;
            category = idList.CategoryIdFilters;
            facility = idList.FacilityIdFilters;
            unit = idList.UnitIdFilters;
            assignee = idList.AssigneeIdFilters;
            creatorId = idList.CreatedByIdFilters;
            status = idList.StatusFilters;
            priority = idList.PriorityFilters;
            var result = isAllWorkorderTabSelected
                ? await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToAll(CreateFilterModel(listStartIndex, listPaginationLimit))
                : await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToMe(CreateFilterModel(listStartIndex, listPaginationLimit));

            if (idList.CategoryIdFilters.Count == 0 && idList.FacilityIdFilters.Count == 0 && idList.AssigneeIdFilters.Count == 0)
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
            filterView.Hidden = true;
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

            var loginResponse = await AppDelegate.LoginManager.GetProfile(AppDelegate.SharedPreferences.NameId);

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
                    await HttpWorkOrderAssignedToAllList();
                }

                else
                {
                    await HttpWorkOrderAssignedToMeList();
                }

                var result = await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToMe(CreateFilterModel(listStartIndex, listPaginationLimit));

                if (result.Data?.Data != null)
                {
                    workOrderAssignedToMeList = result.Data;

                    if (workOrderAssignedToMeList == null)
                    {
                        await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToMe(CreateFilterModel(listStartIndex, listPaginationLimit));
                    }
                    else
                    {
                        workOrderAssignedToMeTableSource = new WorkOrderAssignedToMeTableSource(this,
                            workOrderAssignedToMeList.Data, workOrderAssignedToMeList.RecordsTotal,
                            workOrderAssignedToMeList.Data.Count, listStartIndex, listPaginationLimit, this);
                        workOrderAssignedToMeTableSource.HttpPaginationWorkOrderAssignedToMeList(AppDelegate.WorkOrderManager,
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
                    var searchTextCount = (workOrderAssignedToAllList.Data.Count);
                    if (category == null &&
                        facility == null &&
                        unit == null &&
                        assignee == null &&
                        creatorId == null &&
                        string.IsNullOrEmpty(SearchKey) && workOrderAssignedToAllList.Data.Count == 0 ||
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
                    var searchTextCount = (workOrderAssignedToMeList.Data.Count);
                    if (category == null
                        && facility == null
                        && unit == null &&
                        assignee == null &&
                        creatorId == null &&
                        string.IsNullOrEmpty(SearchKey) && workOrderAssignedToMeList.Data.Count == 0 ||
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

        /// <summary>
        /// The filter's choices; a list that fails to load keeps the choices it had.
        /// </summary>
        async Task LoadFilterChoicesAsync()
        {
            var workOrderGetFilterValuesResult = await AppDelegate.WorkOrderManager.GetWorkOrderCategories(AppDelegate.SharedPreferences.CompanyId, true, true);

            if (workOrderGetFilterValuesResult.Data != null)
            {
                addWorkOrderFilterCategoryList = workOrderGetFilterValuesResult.Data;
            }

            var workOrderGetFilterFacilitiesValuesResult = await AppDelegate.WorkOrderManager.GetWorkOrderFacilities(AppDelegate.SharedPreferences.CompanyId);

            if (workOrderGetFilterFacilitiesValuesResult.Data != null)
            {
                addWorkOrderFilterFacilityList = workOrderGetFilterFacilitiesValuesResult.Data;
            }

            var workOrderGetFilterAssigneesValuesResult = await AppDelegate.WorkOrderManager.GetCompanyAssignees(AppDelegate.SharedPreferences.CompanyId);

            if (workOrderGetFilterAssigneesValuesResult.Data != null)
            {
                companyAssigneesList = workOrderGetFilterAssigneesValuesResult.Data;
            }

            var workOrderGetFilterCustomerAdmin = await AppDelegate.WorkOrderManager.GetCompanyCreatedByUsersList(AppDelegate.SharedPreferences.CompanyId, true);

            if (workOrderGetFilterCustomerAdmin.Data != null)
            {
                companyCreatedByUsersList = workOrderGetFilterCustomerAdmin.Data;
            }
        }

        /// <summary>
        /// Loads the filter's choices, then the list of the tab on show.
        /// </summary>
        async void ReloadTableDataAsync()
        {
            var categoriesResult = await AppDelegate.WorkOrderManager.GetWorkOrderCategories(AppDelegate.SharedPreferences.CompanyId, true, true);
            addWorkOrderFilterCategoryList = categoriesResult.Data ?? new List<AddWorkOrderCategoriesList>();
            var facilitiesResult = await AppDelegate.WorkOrderManager.GetWorkOrderFacilities(AppDelegate.SharedPreferences.CompanyId);
            addWorkOrderFilterFacilityList = facilitiesResult.Data ?? new List<AddWorkOrderFacilitiesList>();
            var assigneesResult = await AppDelegate.WorkOrderManager.GetCompanyAssignees(AppDelegate.SharedPreferences.CompanyId);
            companyAssigneesList = assigneesResult.Data ?? new List<AddWorkOrderAssigneesList>();
            var creatorsResult = await AppDelegate.WorkOrderManager.GetCompanyCreatedByUsersList(AppDelegate.SharedPreferences.CompanyId, true);
            companyCreatedByUsersList = creatorsResult.Data ?? new List<WorkOrder.Models.ServerResponses.CreatedByUserModel>();

            if (isAllWorkorderTabSelected)
            {
                AllWorkOrder_TouchedUp(AllWorkOrderBtn);
            }
            else
            {
                MyWorkOrder_TouchedUp(AssignedToMeButton);
            }
        }

        /// <summary>
        /// The request for a page of the list, with the filter and the search text on show.
        /// </summary>
        internal WorkOrderFilterModel CreateFilterModel(int start, int limit)
        {
            return new WorkOrderFilterModel
            {
                Start = start,
                Limit = limit,
                CompanyId = int.TryParse(AppDelegate.SharedPreferences.CompanyId, out int companyId) ? companyId : 0,
                FilterKey = SearchTextField.Text,
                WorkOrderCategoryIds = category ?? new List<int?>(),
                FacilityIds = facility ?? new List<int?>(),
                UnitIds = unit ?? new List<int?>(),
                AssigneeIds = assignee ?? new List<string>(),
                CreatorIds = creatorId ?? new List<string>(),
                StatusIds = status ?? new List<AppConstants.WorkOrderStatus>(),
                PriorityIds = priority ?? new List<AppConstants.WorkOrderPriority>()
            };
        }

        async Task HttpWorkOrderAssignedToMeList()
        {
            var result = await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToMe(CreateFilterModel(listStartIndex, listPaginationLimit));
            CheckResult(result);
            workOrderAssignedToMeList = result.Data ?? new WorkOrderApiModel { Data = new List<WorkOrderList>() };
        }

        async Task HttpWorkOrderAssignedToAllList()
        {
            var result = await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToAll(CreateFilterModel(listStartIndex, listPaginationLimit));
            CheckResult(result);
            workOrderAssignedToAllList = result.Data ?? new WorkOrderApiModel { Data = new List<WorkOrderList>() };
        }

        /// <summary>
        /// A list the server didn't send shows the something-went-wrong view.
        /// </summary>
        void CheckResult(IRestResult result)
        {
            if (result.IsSuccess)
            {
                return;
            }
            if (somethingWentWrongView == null)
            {
                AddSomethingWentWrongView();
            }
            somethingWentWrongView.Hidden = false;
        }

        /// <summary>
        /// Shows the filtered or searched list in the tab on show, or the text when nothing matches.
        /// </summary>
        void CheckFilter(IRestResult<WorkOrderApiModel> result, string noWorkOrderText)
        {
            CheckResult(result);
            var list = result.Data ?? new WorkOrderApiModel { Data = new List<WorkOrderList>() };
            bool isFiltered = !string.IsNullOrEmpty(SearchTextField.Text) || category?.Count > 0 || facility?.Count > 0 || unit?.Count > 0 || assignee?.Count > 0 || creatorId?.Count > 0 || status?.Count > 0 || priority?.Count > 0;
            if (isAllWorkorderTabSelected)
            {
                workOrderAssignedToAllList = list;
                workOrderAssignedToAllTableSource = new WorkOrderAssignedToAllTableSource(this, list.Data, list.recordsFiltered, list.Data.Count, listStartIndex, listPaginationLimit, this);
                workOrderAssignedToAllTableSource.HttpPaginationWorkOrderAssignedToAllList(AppDelegate.WorkOrderManager, 0, listPaginationLimit);
                workOrderAssignedToAllTableSource.HttpWorkOrderAssignedToAllFilterResult(0, listStartIndex, listPaginationLimit);
                WorkOrderTableView.Source = workOrderAssignedToAllTableSource;
            }
            else
            {
                workOrderAssignedToMeList = list;
                workOrderAssignedToMeTableSource = new WorkOrderAssignedToMeTableSource(this, list.Data, list.recordsFiltered, list.Data.Count, listStartIndex, listPaginationLimit, this);
                workOrderAssignedToMeTableSource.HttpPaginationWorkOrderAssignedToMeList(AppDelegate.WorkOrderManager, 0, listPaginationLimit);
                workOrderAssignedToMeTableSource.HttpWorkOrderAssignedToMeFilterResult(0, listStartIndex, listPaginationLimit);
                WorkOrderTableView.Source = workOrderAssignedToMeTableSource;
            }
            if (list.Data.Count == 0)
            {
                TableMessageHelper.DisplayMessage(WorkOrderTableView, isFiltered ? AppStrings.NoRecordsMatch : noWorkOrderText);
            }
            else
            {
                TableMessageHelper.HideMessage(WorkOrderTableView);
            }
            WorkOrderTableView.ReloadData();
        }

        /// <summary>
        /// The sections of the filter on show (FilterTableViewSource's rows).
        /// </summary>
        internal List<FilterViewSubModel> filterList;

        /// <summary>
        /// Opens the filter over the list when its button was tapped; otherwise closes it.
        /// </summary>
        void FilterView(bool isAllWorkOrders)
        {
            if (!filterButtonClick)
            {
                if (filterView != null)
                {
                    filterView.Hidden = true;
                }
                filterIsOpened = false;
                return;
            }
            if (filterView == null)
            {
                filterView = NSBundle.MainBundle.LoadNib("FilterView", this, null).GetItem<FilterView>(0);
                filterView.Frame = View.Bounds;
                View.AddSubview(filterView);
                FilterTouchedUp = FilterViewFilterApplied;
                CancelButtonTouchUpInside = FilterViewCancelButtonTouchUpInside;
                ResetButtonTouchUpInside = FilterViewResetButtonTouchUpInside;
            }
            filterView.UpdateView(addWorkOrderFilterCategoryList, addWorkOrderFilterFacilityList, companyAssigneesList, companyCreatedByUsersList, this);
            filterView.Hidden = false;
            View.BringSubviewToFront(filterView);
        }

        #endregion

        #region Actions

        partial void AddWorkOrderBtn_TouchedUp(UIButton sender)
        {
            var workOrderAddViewController = UIStoryboard.FromName(AppStrings.WorkOrderStoryboard, null).InstantiateViewController("WorkOrderAddViewController");
            NavigationController.PushViewController(workOrderAddViewController, true);
        }

        async partial void AllWorkOrder_TouchedUp(UIButton sender)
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
            await HttpWorkOrderAssignedToAllList();

            if (workOrderAssignedToAllList?.Data != null)
            {
                workOrderAssignedToAllTableSource = new WorkOrderAssignedToAllTableSource(this,
                    workOrderAssignedToAllList.Data, workOrderAssignedToAllList.RecordsTotal,
                    workOrderAssignedToAllList.Data.Count,
                    listStartIndex, listPaginationLimit, this);
                workOrderAssignedToAllTableSource.HttpPaginationWorkOrderAssignedToAllList(AppDelegate.WorkOrderManager, 0,
                    listPaginationLimit);
                workOrderAssignedToAllTableSource.HttpWorkOrderAssignedToAllFilterResult(0, listStartIndex,
                    listPaginationLimit);

                WorkOrderTableView.Source = workOrderAssignedToAllTableSource;
                WorkOrderTableView.ReloadData();

                if (workOrderAssignedToAllList.Data.Count == 0)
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

        async partial void MyWorkOrder_TouchedUp(UIButton sender)
        {
            if (filterView != null)
            {
                filterView.Hidden = true;
            }

            if (CancellationTokenSource?.IsCancellationRequested == true)
            {
                CancellationTokenSource = null;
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
            await HttpWorkOrderAssignedToMeList();

            var workOrderAssignedToMeTableSource = new WorkOrderAssignedToMeTableSource(this,
                workOrderAssignedToMeList?.Data, workOrderAssignedToMeList.RecordsTotal,
                workOrderAssignedToMeList.Data.Count,
                listStartIndex, listPaginationLimit, this);
            workOrderAssignedToMeTableSource.HttpPaginationWorkOrderAssignedToMeList(AppDelegate.WorkOrderManager,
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

        async partial void RefreshButton_TouchedUp(UIButton sender)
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
                await HttpWorkOrderAssignedToAllList();

                var workOrderAssignedToAllTableSource = new WorkOrderAssignedToAllTableSource(this,
                    workOrderAssignedToAllList?.Data, workOrderAssignedToAllList.RecordsTotal,
                    workOrderAssignedToAllList.Data.Count,
                    listStartIndex, listPaginationLimit, this);
                workOrderAssignedToAllTableSource.HttpPaginationWorkOrderAssignedToAllList(AppDelegate.WorkOrderManager, 0,
                    listPaginationLimit);

                workOrderAssignedToAllTableSource.HttpWorkOrderAssignedToAllFilterResult(0, listStartIndex,
                    listPaginationLimit);
                WorkOrderTableView.Source = workOrderAssignedToAllTableSource;
                WorkOrderTableView.ReloadData();

                if (workOrderAssignedToAllList.Data.Count == 0)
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
                await HttpWorkOrderAssignedToMeList();

                var workOrderAssignedToMeTableSource = new WorkOrderAssignedToMeTableSource(this,
                    workOrderAssignedToMeList?.Data, workOrderAssignedToMeList.RecordsTotal,
                    workOrderAssignedToMeList.Data.Count,
                    listStartIndex, listPaginationLimit, this);
                workOrderAssignedToMeTableSource.HttpPaginationWorkOrderAssignedToMeList(AppDelegate.WorkOrderManager,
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

        async partial void SearchButton_TouchedUp(UIButton sender)
        {
            searchButtonClick = true;
            filterIsOpened = false;
            if (filterView != null)
            {
                filterView.Hidden = true;
            }
            if (SearchView.Hidden)
            {
                SearchView.Hidden = false;
                return;
            }
            SearchKey = SearchTextField.Text;
            SearchTextField.EndEditing(true);
            var result = isAllWorkorderTabSelected
                ? await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToAll(CreateFilterModel(listStartIndex, listPaginationLimit))
                : await AppDelegate.WorkOrderManager.GetWorkOrderListAssignedToMe(CreateFilterModel(listStartIndex, listPaginationLimit));
            CheckFilter(result, isAllWorkorderTabSelected ? AppStrings.NoWorkorderToAllTableText : AppStrings.NoWorkorderToMeTableText);
            filterIsOpened = false;
            searchButtonClick = false;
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
