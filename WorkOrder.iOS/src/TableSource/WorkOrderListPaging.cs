using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using WorkOrder.Managers;
using WorkOrder.Models;
using WorkOrder.Services;

namespace WorkOrder.iOS.TableSource
{
    /// <summary>
    /// The paging of a work-order list: the rows after the first page come from the manager, a
    /// page at a time, as the last row shows, with the filter and search of the first page, until
    /// the list holds all the rows the filter matches.
    /// </summary>
    public class WorkOrderListPaging
    {
        readonly int totalCount;
        readonly int paginationLimit;
        readonly Func<WorkOrderManager, WorkOrderFilterModel, Task<IRestResult<WorkOrderApiModel>>> fetchPage;
        bool isLoadingNextPage;

        public WorkOrderListPaging(int totalCount, int paginationLimit, Func<WorkOrderManager, WorkOrderFilterModel, Task<IRestResult<WorkOrderApiModel>>> fetchPage)
        {
            this.totalCount = totalCount;
            this.paginationLimit = paginationLimit;
            this.fetchPage = fetchPage;
        }

        public WorkOrderManager WorkOrderManager { get; set; }

        public WorkOrderFilterModel FilterModel { get; set; }

        public async void LoadNextPage(UITableView tableView, List<WorkOrderList> workOrderList, NSIndexPath indexPath)
        {
            if (indexPath.Row != workOrderList.Count - 1 || workOrderList.Count >= totalCount || WorkOrderManager == null || FilterModel == null || isLoadingNextPage)
            {
                return;
            }
            isLoadingNextPage = true;
            FilterModel.Start = workOrderList.Count;
            FilterModel.Limit = paginationLimit;
            var result = await fetchPage(WorkOrderManager, FilterModel);
            isLoadingNextPage = false;
            if (result.IsSuccess && result.Data?.Data != null)
            {
                workOrderList.AddRange(result.Data.Data);
                tableView.ReloadData();
            }
        }
    }
}
