/*
 * A work-order filter popup. Its table source is built in AwakeFromNib and then filled by
 * UpdateView with the selectable categories, facilities, assignees and creators.
 * UpdateValuesInView passes in the status, priority and id filters that should appear selected.
 * Apply collects the current selections into one WorkOrderAppliedFilterResultModel and raises
 * FilterTouchedUp. The three handlers are static, so they are shared by every FilterView instance,
 * and the last assignment wins for all of them.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.Helpers;
using WorkOrder.iOS.TableSource;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.iOS.Views
{
    [Register("FilterView")]
    public partial class FilterView : UIView
    {
        public FilterView(IntPtr handle) : base(handle)
        {
        }

        public FilterView()
        {

        }

        /// <summary>
        /// The filter touched up.
        /// </summary>
        public static EventHandler<WorkOrderAppliedFilterResultModel> FilterTouchedUp { set; private get; }
        public static EventHandler CancelButtonTouchUpInside { set; private get; }
        public static EventHandler ResetButtonTouchUpInside { set; private get; }
        public static readonly EventHandler<int> applyFilterTocuhUp;
        public FilterTableViewSource filterTableViewSource { set; private get; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            applyFilterBtn.TouchUpInside += ApplyFilterBtnClick;
            // Multiple selection lets several values within each filter group be picked together.
            filterTableView.AllowsMultipleSelection = true;
            filterTableViewSource = new FilterTableViewSource();
            filterTableView.Source = filterTableViewSource;
            filterTableView.ReloadData();

        }

        public void UpdateView(
            List<AddWorkOrderCategoriesList> addWorkOrderFilterCategoryList,
            List<AddWorkOrderFacilitiesList> addWorkOrderFilterFacilityList,
            List<AddWorkOrderAssigneesList> companyAssigneesList, 
            List<CreatedByUserModel> companyCreatedByUsersList, 
            WorkOrderViewController workOrderViewController)
        {
            // This needs AwakeFromNib to have run, since filterTableViewSource is only created
            // there.
            filterTableViewSource.UpdateData(
                addWorkOrderFilterCategoryList, 
                addWorkOrderFilterFacilityList, 
                companyAssigneesList, 
                companyCreatedByUsersList, 
                workOrderViewController);
        }

        public void UpdateValuesInView(
            List<AppConstants.WorkOrderStatus> workOrderListStatusFilter,
            List<AppConstants.WorkOrderPriority> workOrderListPriorityFilter,
            List<int?> workOrderCategoryIdFilter,
            List<int?> workOrderFacilityIdFilter,
            List<int?> workOrderUnitIdFilter,
            List<string> workOrderAssigneeIdFilter,
            List<string> workOrderCreatedByIdFilter)
        {
            filterTableViewSource.UpdateValuesInViewAsync(
                workOrderListStatusFilter,
                workOrderListPriorityFilter,
                workOrderCategoryIdFilter,
                workOrderFacilityIdFilter,
                workOrderUnitIdFilter,
                workOrderAssigneeIdFilter,
                workOrderCreatedByIdFilter);
        }

        void ApplyFilterBtnClick(object sender, EventArgs e)
        {
            // All seven selection lists are read at the moment of the tap, so the result reflects
            // exactly what is selected in the table then.
            FilterTouchedUp(this, new WorkOrderAppliedFilterResultModel
            {
                StatusFilters = filterTableViewSource.GetSelectedWorkOrderStatusList(),
                PriorityFilters = filterTableViewSource.GetSelectedWorkOrderPriorityList(),
                CategoryIdFilters = filterTableViewSource.GetSelectedWorkOrderCategoryIdList(),
                FacilityIdFilters = filterTableViewSource.GetSelectedWorkOrderFacilityIdList(),
                UnitIdFilters = filterTableViewSource.GetSelectedWorkOrderUnitIdList(),
                AssigneeIdFilters = filterTableViewSource.GetSelectedWorkOrderAssigneeIdList(),
                CreatedByIdFilters = filterTableViewSource.GetSelectedWorkOrderCreatedByIDList()
            });
        }

        partial void CloseBtn_ToucheduP(UIButton sender)
        {
            // Like the other static handlers, this is invoked without a null check and must be
            // assigned before the button is tapped.
            CancelButtonTouchUpInside(this, null);
        }

        partial void ResetBtn_TouchUpInside(UIButton sender)
        {
            // Only the reset event is raised here. No filter result is sent, so applying the
            // cleared state is up to the listener.
            ResetButtonTouchUpInside(this, null);
        }



    }
}
