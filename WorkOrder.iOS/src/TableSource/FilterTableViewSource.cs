/*
 * Feeds the work order filter table from one shared, static list of seven sections, each a list of
 * rows whose first row is an "All ..." entry. The constructor or UpdateData builds the sections in
 * a fixed order and hands the same list to WorkOrderViewController, whose filterList RowSelected
 * and RowDeselected read. Taps set and clear IsCheckMarkVisible on the row models, and GetCell
 * renders those flags as check marks. The GetSelected methods turn checked rows back into
 * priorities, statuses and ids, UpdateValuesInViewAsync does the reverse from saved filters, and
 * checking a facility loads that facility's units from the server into the unit section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using UIKit;
using Foundation;
using WorkOrder.Constants;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services;
using WorkOrder.iOS.Helpers;
using WorkOrder.Services.Category;
using WorkOrder.Services.Unit;
using WorkOrder.Services.Status;
using WorkOrder.Services.Priority;
using WorkOrder.Services.CreatedBy;
using WorkOrder.Services.Assignee;
using WorkOrder.Services.Facility;
using WorkOrder.Models;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.TableCell;

namespace WorkOrder.iOS.TableSource
{
    /// <summary>
    /// Table source for the work order filter list. Sections follow the order of _filterList: 0
    /// priority, 1 status, 2 category, 3 facility, 4 assignee, 5 unit, 6 creator, so every
    /// hard-coded section index below depends on that order.
    /// </summary>
    public class FilterTableViewSource : UITableViewSource
    {
        List<AddWorkOrderCategoriesList> filterCategoryList;
        List<AddWorkOrderFacilitiesList> filterFacilityList;
        List<AddWorkOrderAssigneesList> filterAssigneesList;
        List<CreatedByUserModel> filterCreatedByUsersList;
        /// <summary>
        /// Static, so every instance reads and replaces the same list: building a new source or
        /// calling UpdateData on any instance drops all sections and check marks the others see.
        /// </summary>
        static List<FilterViewSubModel> _filterList;
        private UITableView table;
        /// <summary>
        /// One open flag per section; its seven entries must match the seven sections the builders
        /// create.
        /// </summary>
        bool[] _isSectionOpen = new bool[] { false, false, false, false, false, false, false };
        UIButton dropDownBtn;
        static string[] idList;
        UIImageView checkBtn;
        /// <summary>
        /// Its filterList is given the same list object as _filterList, since the selection
        /// handlers read rows through it.
        /// </summary>
        WorkOrderViewController workOrderViewController;
        /// <summary>
        /// Holds the assignee rows after CreateAssigneeFilterList and is later reused by
        /// UpdateValuesInViewAsync as a temporary list of units; the assignee section keeps its own
        /// reference, so reassigning this field does not change that section.
        /// </summary>
        List<WorkOrderFilterListModel> workOrderFilterAssigneesLists;
        List<WorkOrderFilterListModel> workOrderFilterCreatedByUsersList;
        public FilterTableViewSource(List<AddWorkOrderCategoriesList> filterCategoryList,
                                                    List<AddWorkOrderFacilitiesList> filterFacilityList,
                                                    List<AddWorkOrderAssigneesList> filterAssigneesList,
                                                    List<CreatedByUserModel> filterCreatedByUsersList,
                                                    UITableView tableview,
                                                    WorkOrderViewController workOrderViewController)
        {
            // The constructor takes non-null lists: the builders call Count and Select on them
            // directly, while UpdateData substitutes empty lists for null ones.
            this.filterCategoryList = filterCategoryList;
            this.filterFacilityList = filterFacilityList;
            this.filterAssigneesList = filterAssigneesList;
            this.filterCreatedByUsersList = filterCreatedByUsersList;
            this.workOrderViewController = workOrderViewController;
            // Kept so the row OnClick callbacks and the reset methods can reload sections;
            // NumberOfSections also sets it.
            this.table = tableview;
            // Order matters: CreateStatusAndPriorityList creates _filterList with sections 0 and
            // 1, and the other three methods append to it.
            CreateStatusAndPriorityList();
            CreateCategoryAndFacilityFilterList();
            CreateAssigneeFilterList();
            CreateCreatorIdFilterList();
            // RowSelected and RowDeselected read sections through the controller's filterList, so
            // it must be this same list object.
            workOrderViewController.filterList = _filterList;
        }

        /// <summary>
        /// FilterView's source: its lists come with UpdateData.
        /// </summary>
        public FilterTableViewSource()
        {
        }

        /// <summary>
        /// Builds the sections again from the lists, with nothing checked.
        /// </summary>
        public void UpdateData(List<AddWorkOrderCategoriesList> filterCategoryList,
                               List<AddWorkOrderFacilitiesList> filterFacilityList,
                               List<AddWorkOrderAssigneesList> filterAssigneesList,
                               List<CreatedByUserModel> filterCreatedByUsersList,
                               WorkOrderViewController workOrderViewController)
        {
            // Null lists become empty ones, so each of those sections then holds only its "All
            // ..." row.
            this.filterCategoryList = filterCategoryList ?? new List<AddWorkOrderCategoriesList>();
            this.filterFacilityList = filterFacilityList ?? new List<AddWorkOrderFacilitiesList>();
            this.filterAssigneesList = filterAssigneesList ?? new List<AddWorkOrderAssigneesList>();
            this.filterCreatedByUsersList = filterCreatedByUsersList ?? new List<CreatedByUserModel>();
            this.workOrderViewController = workOrderViewController;
            CreateStatusAndPriorityList();
            CreateCategoryAndFacilityFilterList();
            CreateAssigneeFilterList();
            CreateCreatorIdFilterList();
            workOrderViewController.filterList = _filterList;
            // table stays null until NumberOfSections runs for a source made with the
            // parameterless constructor, hence the null check.
            table?.ReloadData();
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            // Capturing the table here is how a source built without one learns its table; a null
            // _filterList gives no sections.
            table = tableView;
            return _filterList?.Count ?? 0;
        }

        /// <summary>
        /// The count includes the "All ..." row at index 0, so the priority section with three
        /// priorities has four rows.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section) => _filterList[(int)section].workOrderFilterListModels.Count;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // The cast assumes FilterViewCell is registered under its class name. Check state
            // lives on the row model, so a reused cell always shows the mark of the row it now
            // displays.
            var cell = (FilterViewCell)tableView.DequeueReusableCell(nameof(FilterViewCell));
            var element = _filterList[indexPath.Section].workOrderFilterListModels[indexPath.Row];
            cell.FilterListName = element.FilterListName;
            cell.Accessory = element.IsCheckMarkVisible ? UITableViewCellAccessory.Checkmark : UITableViewCellAccessory.None;
            return cell;
        }

        public List<AppConstants.WorkOrderPriority> GetSelectedWorkOrderPriorityList()
        {
            // Checked rows 1, 2 and 3 index this array at row - 1: rows 1 and 3 checked give [Low,
            // High].
            var priorities = new[] { AppConstants.WorkOrderPriority.Low, AppConstants.WorkOrderPriority.Medium, AppConstants.WorkOrderPriority.High };
            return CheckedRows(EnumControllersType.Priority).Select(row => priorities[row - 1]).ToList();
        }

        /// <summary>
        /// The Delayed row names no status the server keeps, so it adds none.
        /// </summary>
        public List<AppConstants.WorkOrderStatus> GetSelectedWorkOrderStatusList()
        {
            var statuses = new[] { AppConstants.WorkOrderStatus.InProgress, AppConstants.WorkOrderStatus.OnHold, AppConstants.WorkOrderStatus.Closed, AppConstants.WorkOrderStatus.NotStarted };
            // Rows 1 to 4 (Open, On hold, Completed, Pending) map to InProgress, OnHold, Closed
            // and NotStarted; rows 2 and 5 checked give [OnHold].
            return CheckedRows(EnumControllersType.Status).Where(row => row <= statuses.Length).Select(row => statuses[row - 1]).ToList();
        }

        /// <summary>
        /// Category, facility and unit rows carry the numeric Id; the assignee and creator rows
        /// below carry the string UserId instead.
        /// </summary>
        public List<int?> GetSelectedWorkOrderCategoryIdList() => CheckedElements(EnumControllersType.Category).Select(x => x.Id).ToList();

        public List<int?> GetSelectedWorkOrderFacilityIdList() => CheckedElements(EnumControllersType.Facility).Select(x => x.Id).ToList();

        public List<int?> GetSelectedWorkOrderUnitIdList() => CheckedElements(EnumControllersType.Unit).Select(x => x.Id).ToList();

        public List<string> GetSelectedWorkOrderAssigneeIdList() => CheckedElements(EnumControllersType.Assignees).Select(x => x.UserId).ToList();

        public List<string> GetSelectedWorkOrderCreatedByIDList() => CheckedElements(EnumControllersType.CreatedBy).Select(x => x.UserId).ToList();

        /// <summary>
        /// The checked rows of a section, its "All ..." row left out.
        /// </summary>
        List<WorkOrderFilterListModel> CheckedElements(EnumControllersType section)
        {
            // Skip(1) drops row 0 whether or not it is checked; the remaining rows keep their
            // table order.
            return _filterList[(int)section].workOrderFilterListModels.Skip(1).Where(x => x.IsCheckMarkVisible).ToList();
        }

        List<int> CheckedRows(EnumControllersType section)
        {
            var rows = _filterList[(int)section].workOrderFilterListModels;
            // Yields row indices 1 to Count - 1, so four rows give 1, 2, 3. Math.Max keeps an
            // empty section at Range(1, 0) instead of a negative count, which Enumerable.Range
            // rejects with ArgumentOutOfRangeException.
            return Enumerable.Range(1, Math.Max(rows.Count - 1, 0)).Where(row => rows[row].IsCheckMarkVisible).ToList();
        }

        /// <summary>
        /// The unit section holds the units of the checked facilities.
        /// </summary>
        async void LoadUnitsOfCheckedFacilities()
        {
            // The ids come from the facility section's checked rows and are sent as strings.
            var facilityIds = GetSelectedWorkOrderFacilityIdList().Select(id => id.ToString()).ToList();
            // A new list replaces the whole unit section, so units checked before are dropped
            // every time this runs.
            var units = new List<WorkOrderFilterListModel>
            {
                new WorkOrderFilterListModel
                {
                    FilterListName = "All Units",
                    Color = "#252525",
                    OnClick = (x) =>
                    {
                        ResetButtonTouchUp(null, null);
                    }
                }
            };
            // With no facility checked no request is made and the section keeps only its "All
            // Units" row.
            if (facilityIds.Count > 0)
            {
                var unitsResult = await AppDelegate.WorkOrderManager.GetWorkOrderUnitsForFilter(facilityIds);
                // A null Data is treated as no units.
                foreach (var unitOfFacility in unitsResult.Data ?? new List<AddWorkOrderUnitsList>())
                {
                    units.Add(new WorkOrderFilterListModel
                    {
                        Id = unitOfFacility.Id,
                        FilterListName = unitOfFacility.Name
                    });
                }
            }
            // The section is replaced after the await, so the unit rows appear only when the
            // request finishes; RowSelected has already reloaded the facility section by then.
            _filterList[(int)EnumControllersType.Unit].workOrderFilterListModels = units;
            table?.ReloadData();
        }

        /// <summary>
        /// Restores check marks from saved filter lists. It only ever sets marks to true, so marks
        /// already on stay on. Each checked facility awaits a unit request, so the caller regains
        /// control at the first request, and assignee and creator marks are set only after every
        /// facility's units are in. Only the models change; the table shows the marks when it next
        /// reloads.
        /// </summary>
        public async void UpdateValuesInViewAsync(List<AppConstants.WorkOrderStatus> workOrderListStatusFilter,
                                                List<AppConstants.WorkOrderPriority> workOrderListPriorityFilter,
                                                List<int?> workOrderCategoryIdFilter,
                                                List<int?> workOrderFacilityIdFilter,
                                                List<int?> workOrderUnitIdFilter,
                                                List<string> workOrderAssigneeIdFilter,
                                                List<string> workOrderCreatedByIdFilter)
        {
            // Status rows map by fixed position after the "All Status" row: InProgress 1, OnHold 2,
            // Closed 3, NotStarted 4. Adding or reordering status rows must keep these indices in step.
            if (workOrderListStatusFilter.Count > 0)
            {
                if (workOrderListStatusFilter.Contains(AppConstants.WorkOrderStatus.InProgress))
                    _filterList[1].workOrderFilterListModels[1].IsCheckMarkVisible = true;
                if (workOrderListStatusFilter.Contains(AppConstants.WorkOrderStatus.OnHold))
                    _filterList[1].workOrderFilterListModels[2].IsCheckMarkVisible = true;
                if (workOrderListStatusFilter.Contains(AppConstants.WorkOrderStatus.Closed))
                    _filterList[1].workOrderFilterListModels[3].IsCheckMarkVisible = true;
                if (workOrderListStatusFilter.Contains(AppConstants.WorkOrderStatus.NotStarted))
                    _filterList[1].workOrderFilterListModels[4].IsCheckMarkVisible = true;
            }
            // Priority rows follow the same fixed scheme: Low at row 1, Medium at 2, High at 3.
            if (workOrderListPriorityFilter.Count > 0)
            {
                if (workOrderListPriorityFilter.Contains(AppConstants.WorkOrderPriority.Low))
                    _filterList[0].workOrderFilterListModels[1].IsCheckMarkVisible = true;
                if (workOrderListPriorityFilter.Contains(AppConstants.WorkOrderPriority.Medium))
                    _filterList[0].workOrderFilterListModels[2].IsCheckMarkVisible = true;
                if (workOrderListPriorityFilter.Contains(AppConstants.WorkOrderPriority.High))
                    _filterList[0].workOrderFilterListModels[3].IsCheckMarkVisible = true;
            }

            // Category rows are matched by Id; the loop starts at row 0, whose Id is never
            // assigned by the builders.
            if (_filterList[2].workOrderFilterListModels.Count > 0 && workOrderCategoryIdFilter.Count > 0)
            {
                for (int i = 0; i < _filterList[2].workOrderFilterListModels.Count; i++)
                {
                    if (workOrderCategoryIdFilter.Contains(_filterList[2].workOrderFilterListModels[i].Id))
                         _filterList[2].workOrderFilterListModels[i].IsCheckMarkVisible = true;
                }
            }

            if (_filterList[3].workOrderFilterListModels.Count > 0 && workOrderFacilityIdFilter.Count > 0)
            {
                for (int i = 0; i < _filterList[3].workOrderFilterListModels.Count; i++)
                {
                    if (workOrderFacilityIdFilter.Contains(_filterList[3].workOrderFilterListModels[i].Id))
                    {
                        _filterList[3].workOrderFilterListModels[i].IsCheckMarkVisible = true;
                        // One request per checked facility, sent with that facility's id alone.
                        var getCompanyUnitsByFacilityIdResult = await AppDelegate.WorkOrderManager.GetWorkOrderUnitsForFilter
                                                                                   (new List<string> { _filterList[3].workOrderFilterListModels[i].Id.Value.ToString() });
                        workOrderFilterAssigneesLists = new List<WorkOrderFilterListModel>();
                        // Units are kept only when the status code is 200 and Data has items;
                        // otherwise this facility adds nothing to the unit section.
                        if (getCompanyUnitsByFacilityIdResult.StatusCode == 200 && getCompanyUnitsByFacilityIdResult.Data.Count > 0)
                        {
                            // Example: a facility returns u1 then u2, and only u2 is in the saved
                            // unit filter; the unit section becomes All Units, u2, u1, followed by
                            // the next facility's units. OrderByDescending is stable, so server
                            // order holds within the checked and unchecked groups.
                            foreach (var units in getCompanyUnitsByFacilityIdResult.Data)
                            {
                                // A unit is pre-checked when its Id is in the saved unit filter.
                                workOrderFilterAssigneesLists.Add(new WorkOrderFilterListModel
                                {
                                    Id = units.Id,
                                    FilterListName = units.Name,
                                    IsCheckMarkVisible = workOrderUnitIdFilter.Contains(units.Id) ? true : false
                                });
                            }
                        }
                        // Each matching facility's units are added to the unit section, after its
                        // "All Units" row. Checked units come first among them.
                        _filterList[(int)EnumControllersType.Unit].workOrderFilterListModels.AddRange(
                            workOrderFilterAssigneesLists.OrderByDescending(x => x.IsCheckMarkVisible));
                    }
                }
            }

            // Assignee and creator rows are matched by UserId against the saved string ids.
            if (_filterList[(int)EnumControllersType.Assignees].workOrderFilterListModels.Count > 0 && workOrderAssigneeIdFilter.Count > 0)
            {
                for (int i = 0; i < _filterList[(int)EnumControllersType.Assignees].workOrderFilterListModels.Count; i++)
                {
                    if (workOrderAssigneeIdFilter.Contains(_filterList[(int)EnumControllersType.Assignees].workOrderFilterListModels[i].UserId))
                        _filterList[(int)EnumControllersType.Assignees].workOrderFilterListModels[i].IsCheckMarkVisible = true;
                }
            }

            if (_filterList[6].workOrderFilterListModels.Count > 0 && workOrderCreatedByIdFilter.Count > 0)
            {
                for (int i = 0; i < _filterList[6].workOrderFilterListModels.Count; i++)
                {
                    if (workOrderCreatedByIdFilter.Contains(_filterList[6].workOrderFilterListModels[i].UserId))
                        _filterList[6].workOrderFilterListModels[i].IsCheckMarkVisible = true;
                }
            }
        }
        /// <summary>
        /// Runs from every "All ..." row's OnClick and clears the whole filter, not one section:
        /// each section is marked closed and reloaded with a fade, then every checked row in all
        /// sections is unchecked. It uses this.table directly, so the table must already be set.
        /// </summary>
        private void ResetButtonTouchUp(object sender, EventArgs e)
        {
            for (int i = 0; i < _isSectionOpen.Length; i++)
            {
                _isSectionOpen[i] = false;

                NSIndexSet indexSet = new NSIndexSet(i);
                this.table.ReloadSections(indexSet, UITableViewRowAnimation.Fade);
            }

			var checkMarkElements = _filterList.SelectMany(x => x.workOrderFilterListModels).
                                                Where(x => x.IsCheckMarkVisible == true)
                                                .Select(x => x).ToList();
			var checkMarkElementsCount = checkMarkElements.Count();
			foreach (WorkOrderFilterListModel element in checkMarkElements)
			{
				element.IsCheckMarkVisible = false;
                // The countdown flags only the last cleared row: with three checked rows the
                // counter reaches 2, 1, 0, so the third gets IsResettingElement true and the first
                // two false; rows that were not checked keep their old flag.
                element.IsResettingElement = --checkMarkElementsCount == 0 ? true : false;
			}
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // Rows are read through the controller's filterList, the same list as _filterList once
            // the constructor or UpdateData has run.
            var workOrderfilterList = workOrderViewController.filterList[indexPath.Section];
            var workOrderFilterViewSubModel = workOrderfilterList.workOrderFilterListModels;
            int selectedRow = indexPath.Row;
            // Row 0 is the "All ..." entry. Tapping it unchecks every row of its section and then
            // reloads that section.
            if (selectedRow == 0) // This is a section header
            {
                workOrderfilterList.workOrderFilterListModels.Where(x => x.IsCheckMarkVisible == true).ToList().
                                                                ForEach(x => x.IsCheckMarkVisible = false);
                // Rows flagged by the last reset are unchecked as well; their IsResettingElement
                // flag stays as it is.
                workOrderfilterList.workOrderFilterListModels.Where(x => x.IsResettingElement == true).ToList().
                                                                ForEach(x => x.IsCheckMarkVisible = false);
                table.ReloadSections(new NSIndexSet((nuint)indexPath.Section), UITableViewRowAnimation.Fade);
                return;
            }

            // A facility row clears the unit, assignee and creator marks, because those choices
            // depend on the facility; the facility row is checked and the unit section gets its units.
            if (indexPath.Section == 3)
            {
                ResetFacilityDependentFields();
                workOrderFilterViewSubModel[selectedRow].IsCheckMarkVisible = true;
                // Not awaited: the facility section is reloaded below at once, and the unit
                // section fills in when the request returns.
                LoadUnitsOfCheckedFacilities();
            }
            else if (workOrderFilterViewSubModel.Count > 0 && selectedRow < workOrderFilterViewSubModel.Count
                && indexPath.Section < _filterList.Count)
            {
                // Selecting only checks a row; unchecking happens in RowDeselected when UIKit
                // removes the row's selection. The guard skips rows and sections outside the
                // lists.
                workOrderFilterViewSubModel[selectedRow].IsCheckMarkVisible = true;
            }
            table.ReloadSections(new NSIndexSet((nuint)indexPath.Section), UITableViewRowAnimation.Fade);
        }

        private void ResetFacilityDependentFields()
        {
            // Only the unit, assignee and creator sections are touched, each with the same
            // countdown as ResetButtonTouchUp, so the last cleared row in each gets
            // IsResettingElement true. These sections are not reloaded here.
            for (int i = 0; i < _filterList.Count(); i++)
            {
                if ((int)EnumControllersType.Unit == i || (int)EnumControllersType.Assignees == i ||
                    (int)EnumControllersType.CreatedBy == i)
                {
                    var checkMarkElements = _filterList[i].workOrderFilterListModels.Where(x => x.IsCheckMarkVisible == true)
                                                .Select(x => x).ToList();
                    var checkMarkElementsCount = checkMarkElements.Count();
                    foreach (WorkOrderFilterListModel element in checkMarkElements)
                    {
                        element.IsCheckMarkVisible = false;
                        element.IsResettingElement = --checkMarkElementsCount == 0 ? true : false;
                    }
                }
            }
        }

        public override void RowDeselected(UITableView tableView, NSIndexPath indexPath)
        {
            var workOrderfilterList = workOrderViewController.filterList[indexPath.Section];
            var workOrderFilterViewSubModel = workOrderfilterList.workOrderFilterListModels;
            int selectedRow = indexPath.Row;
            // Row 0 has no mark of its own to remove, so deselecting it does nothing and skips the
            // reload.
            if (selectedRow == 0) // This is a section header
            {
                return;
            }
            if (workOrderFilterViewSubModel.Count > 0 && selectedRow < workOrderFilterViewSubModel.Count
                && indexPath.Section < _filterList.Count)
            {
                // Only the model changes; the reload below redraws the section without the row's
                // check mark.
                workOrderFilterViewSubModel[selectedRow].IsCheckMarkVisible = false;
            }
            table.ReloadSections(new NSIndexSet((nuint)indexPath.Section), UITableViewRowAnimation.Fade);
        }

        void tap(UITapGestureRecognizer tap)
        {
            // The tapped view's Tag is taken as the section index, so it must be set to a value
            // from 0 to 6 for the flag array lookup to stay in range.
            UIView view = tap.View;
            SectionOpenClose(view.Tag);
        }

        void SectionOpenClose(nint section)
        {
            // Toggles the section's open flag. Closing it clears every mark in the section, row 0
            // included, and deselects each of its rows in the table without animation.
            _isSectionOpen[section] = !_isSectionOpen[section];

            if (!_isSectionOpen[(nint)section])
            {
                for (int i = 0; i < _filterList[(int)section].workOrderFilterListModels.Count; i++)
                {
                    _filterList[(int)section].workOrderFilterListModels[i].IsCheckMarkVisible = false;
                    this.table.DeselectRow(NSIndexPath.FromRowSection(i, section), false);
                }
            }
            // Priority and status exclude each other: opening one closes the other, though the
            // other's marks are left as they are.
            if (_isSectionOpen[section] && section == 0)
                _isSectionOpen[1] = false;
            else if (_isSectionOpen[section] && section == 1)
                _isSectionOpen[0] = false;
            this.table.ReloadData();
        }

        void DropDownListOpen(object sender, EventArgs e)
        {
            // Each call adds a further single-tap recognizer to the sender; a tap runs tap, which
            // toggles the section named by the view's Tag.
            var tap = new UITapGestureRecognizer(this.tap);
            // A UIButton is also a UIView, so both branches attach the recognizer the same way;
            // senders that are not views are ignored.
            if (sender is UIButton)
            {
                UIButton dropDownBtn = (UIButton)sender;
                tap.NumberOfTapsRequired = 1;
                tap.NumberOfTouchesRequired = 1;
                dropDownBtn.AddGestureRecognizer(tap);
            }
            else if (sender is UIView)
            {
                UIView viewToTap = (UIView)sender;
                tap.NumberOfTapsRequired = 1;
                tap.NumberOfTouchesRequired = 1;
                viewToTap.AddGestureRecognizer(tap);
            }
            else
                return;
        }

        private void CreateStatusAndPriorityList()
        {
            // Replaces the static list outright, which is what discards earlier sections and
            // marks; the other builders then append to it.
            _filterList = new List<FilterViewSubModel>
            {
                new FilterViewSubModel
                {
                    workOrderFilterListModels = new List<WorkOrderFilterListModel>
                        {
                            new WorkOrderFilterListModel
                            {
                                // Every "All ..." row's OnClick clears marks in all sections
                                // through ResetButtonTouchUp, while tapping row 0 in the table
                                // clears only its own section in RowSelected.
                                FilterListName = "All Priorities",
                                Color = "#252525",
                                IsResetButtonClicked = false,
                                OnClick = (x) =>
                                {
                                    ResetButtonTouchUp(null, null);
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.LowPriority,
                                Color = "#1D9F60",
                                OnClick = (x) =>
                                {
                                    // The row index passed here is the item's position in its
                                    // list, which starts with the "All" entry.
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(1, (int)EnumControllersType.Priority));
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.MediumPriority,
                                Color = "#EFB414",
                                OnClick = (x) =>
                                {
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(2, (int)EnumControllersType.Priority));
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.HighPriority,
                                Color = "#C90C34",
                                OnClick = (x) =>
                                {
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(3, (int)EnumControllersType.Priority));
                                }
                            }
                        }
                },
                new FilterViewSubModel
                {
                    workOrderFilterListModels = new List<WorkOrderFilterListModel>
                        {
                            new WorkOrderFilterListModel
                            {
                                FilterListName = "All Status",
                                Color = "#252525",
                                IsResetButtonClicked = false,
                                OnClick = (x) =>
                                {
                                    ResetButtonTouchUp(null, null);
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.Open,
                                Color = "#5D7C98",
                                OnClick = (x) =>
                                {
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(1, (int)EnumControllersType.Status));
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.OnHold,
                                Color = "#AA999A",
                                OnClick = (x) =>
                                {
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(2, (int)EnumControllersType.Status));
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.Completed,
                                Color = "#1D9F60",
                                OnClick = (x) =>
                                {
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(3, (int)EnumControllersType.Status));
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.Pending,
                                Color = "#175CAC",
                                OnClick = (x) =>
                                {
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(4, (int)EnumControllersType.Status));
                                }
                            },
                            new WorkOrderFilterListModel
                            {
                                FilterListName = Resources.Strings.Delayed,
                                Color = "#F94747",
                                OnClick = (x) =>
                                {
                                    // Row 5 lies past the four-entry status array, which is why
                                    // GetSelectedWorkOrderStatusList keeps only rows up to 4.
                                    RowSelected(table,
                                                             NSIndexPath.FromRowSection(5, (int)EnumControllersType.Status));
                                }
                            }
                        }
                }
            };
        }

        /// <summary>
        /// Appends the category and facility sections (2 and 3), each with its "All ..." row first.
        /// </summary>
        private void CreateCategoryAndFacilityFilterList()
        {
            var categories = new List<WorkOrderFilterListModel>
            {
                new WorkOrderFilterListModel
                {
                    FilterListName = "All Categories",
                    Color = "#252525",
                    OnClick = (x) =>
                    {
                        ResetButtonTouchUp(null, null);
                    }
                }
            };
            // Category and facility rows carry the server Id, which the GetSelected methods and
            // UpdateValuesInViewAsync match on.
            categories.AddRange(filterCategoryList.Select(category => new WorkOrderFilterListModel
            {
                Id = category.Id,
                FilterListName = category.Name
            }));
            _filterList.Add(new FilterViewSubModel { workOrderFilterListModels = categories });

            var facilities = new List<WorkOrderFilterListModel>
            {
                new WorkOrderFilterListModel
                {
                    FilterListName = "All Facilities",
                    Color = "#252525",
                    OnClick = (x) =>
                    {
                        ResetButtonTouchUp(null, null);
                    }
                }
            };
            facilities.AddRange(filterFacilityList.Select(facility => new WorkOrderFilterListModel
            {
                Id = facility.Id,
                FilterListName = facility.Name
            }));
            // Appending here is what gives facilities index 3, the index RowSelected and
            // UpdateValuesInViewAsync use directly.
            _filterList.Add(new FilterViewSubModel { workOrderFilterListModels = facilities });
        }

        /// <summary>
        /// Appends the assignee section at index 4, inserts its "All" entry at the front, then
        /// appends a section at index 5 and gives the Unit index a list with its "All Units" entry.
        /// </summary>
        private void CreateAssigneeFilterList()
        {
            workOrderFilterAssigneesLists = new List<WorkOrderFilterListModel>();
            if (filterAssigneesList.Count > 0)
            {
                foreach (var assginee in filterAssigneesList)
                {
                    // Names are joined as "First Last" with one space, and each assignee's Id
                    // becomes the row's UserId.
                    workOrderFilterAssigneesLists.Add(new WorkOrderFilterListModel
                    {
                        FilterListName = assginee.FirstName + " " + assginee.LastName,
                        UserId = assginee.Id
                    });
                }
            }

            // The section holds this list reference, so the "All Assignees" row inserted
            // afterwards still lands at its row 0.
            _filterList.Add(new FilterViewSubModel()
            {
                workOrderFilterListModels = workOrderFilterAssigneesLists,
            });

            workOrderFilterAssigneesLists.Insert(0, new WorkOrderFilterListModel
            {
                FilterListName = "All Assignees",
                Color = "#252525",
                IsResetButtonClicked = false,
                OnClick = (x) =>
                {
                    ResetButtonTouchUp(null, null);
                }
            });

            // Appends the unit section at index 5 with no rows yet; the next line gives it the
            // "All Units" row, which LoadUnitsOfCheckedFacilities rebuilds and
            // UpdateValuesInViewAsync appends to.
            _filterList.Add(new FilterViewSubModel());
            _filterList[(int)EnumControllersType.Unit].workOrderFilterListModels = new List<WorkOrderFilterListModel>
            {
                new WorkOrderFilterListModel
                {
                    FilterListName = "All Units",
                    Color = "#252525",
                    OnClick = (x) =>
                    {
                        ResetButtonTouchUp(null, null);
                    }
                }
            };
        }

        private void CreateCreatorIdFilterList()
        {
            workOrderFilterCreatedByUsersList = new List<WorkOrderFilterListModel>();
            // Must run after CreateAssigneeFilterList so the creator section lands at index 6, the
            // index UpdateValuesInViewAsync uses directly.
            if (filterCreatedByUsersList.Count > 0)
            {
                foreach (var creator in filterCreatedByUsersList)
                {
                    workOrderFilterCreatedByUsersList.Add(new WorkOrderFilterListModel
                    {
                        FilterListName = creator.FirstName + " " + creator.LastName,
                        UserId = creator.Id
                    });
                }
            }
            _filterList.Add(new FilterViewSubModel
            {
                workOrderFilterListModels = workOrderFilterCreatedByUsersList,
            });

            // Inserted after the section is added, which works because the section holds this same
            // list object.
            workOrderFilterCreatedByUsersList.Insert(0, new WorkOrderFilterListModel
            {
                FilterListName = "All Creators",
                Color = "#252525",
                IsResetButtonClicked = false,
                OnClick = (x) =>
                {
                    ResetButtonTouchUp(null, null);
                }
            });
        }
    }

    /// <summary>
    /// Wrapper holding one section's rows.
    /// </summary>
    class FilterViewSubModel : AddWorkOrderCategoriesList
    {
        /// <summary>
        /// Null until a builder assigns it, as with the unit section between its Add and its
        /// assignment.
        /// </summary>
        List<WorkOrderFilterListModel> filterRows;
        public List<WorkOrderFilterListModel> workOrderFilterListModels
        {
            get
            {
                return filterRows;
            }
            set
            {
                filterRows = value;
            }
        }
    }
}
