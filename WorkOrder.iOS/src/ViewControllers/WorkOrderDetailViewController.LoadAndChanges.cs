/*
 * Loads one work order for the detail screen and sends status and priority changes from it.
 * ProcessLoaderDialog fetches the detail by WorkOrderId, then the facility's units and the note
 * and log counts, rebuilds the labels and views, and finally calls ReloadSubTasks to fill the
 * sub-task table. Each change method sends its request under a busy flag, runs the whole load
 * again and shows a toast with the outcome. The edit and email buttons pass the work order's id to
 * the screen they push and set isBack first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Resources;
using WorkOrder.iOS.TableSource;
using WorkOrder.iOS.Views;

namespace WorkOrder.iOS.ViewControllers
{
    /// <summary>
    /// The work order the detail screen shows, fetched by its id, and the changes sent from it.
    /// </summary>
    public partial class WorkOrderDetailViewController
    {
        /// <summary>
        /// Set when a screen is pushed from this one; the work order is fetched again on coming back.
        /// </summary>
        bool isBack;
        /// <summary>
        /// Counts of the notes and log entries from the last load; 0 when the fetch returned no
        /// list.
        /// </summary>
        int numberOfNotes;
        int numberOfLogs;

        /// <summary>
        /// The row of the list that opens this screen.
        /// </summary>
        public WorkOrderList WorkOrderList
        {
            // Only the id is kept here; the full work order is fetched later by
            // ProcessLoaderDialog.
            set => WorkOrderId = value.Id;
        }

        /// <summary>
        /// Read from the last loaded WorkOrderDetail, so it holds only after a load has succeeded.
        /// </summary>
        string WorkOrderStatusText => AppConstants.StatusList[WorkOrderDetail.WorkOrderStatus];

        string WorkOrderPriorityText => AppConstants.PriorityList[WorkOrderDetail.WorkOrderPriority];

        /// <summary>
        /// Fetches the work order, the units of its facility and the counts of its notes and log,
        /// then shows it with its sub-tasks.
        /// </summary>
        async Task ProcessLoaderDialog()
        {
            // When offline, the no-internet view is added before any progress indicator is shown,
            // so there is nothing to hide.
            if (!AppDelegate.hasInternet)
            {
                AddNoInternetView();
                return;
            }
            ShowProgress(Strings.Loading);
            var detailResult = await AppDelegate.WorkOrderManager.GetWorkOrderDetail(WorkOrderId);
            // A failed call or missing data ends the load here, and WorkOrderDetail keeps whatever
            // an earlier load set.
            if (!detailResult.IsSuccess || detailResult.Data == null)
            {
                HideProgress();
                AddSomethingWentWrongView();
                return;
            }
            WorkOrderDetail = detailResult.Data;
            // Needs the FacilityId of the detail stored just above. The units, notes and log calls
            // fall back to an empty list or 0 when they fail, so only the detail call can stop the
            // load.
            var unitsResult = await AppDelegate.WorkOrderManager.GetWorkOrderUnits(WorkOrderDetail.FacilityId.ToString());
            UnitsInFacility = unitsResult.Data ?? new List<AddWorkOrderUnitsList>();
            var notesResult = await AppDelegate.WorkOrderManager.GetWorkOrderNotes(WorkOrderId);
            numberOfNotes = notesResult.Data?.Count ?? 0;
            var logResult = await AppDelegate.WorkOrderManager.GetWorkOrderActivityLog(WorkOrderId);
            numberOfLogs = logResult.Data?.Count ?? 0;
            HideProgress();

            // Views from an earlier load are taken down before Initialize runs; the ?. lets the
            // first load pass when none exist yet.
            workOrderDetailHeaderView?.RemoveFromSuperview();
            workOrderDetailFooterView?.RemoveFromSuperview();
            mediaDialogView?.RemoveFromSuperview();
            WorkOrderLabel.Text = "#" + WorkOrderDetail.Id;
            TitleLabel.Text = WorkOrderDetail.Title;
            Initialize();
            // Runs last because ReloadSubTasks writes to workOrderDetailHeaderView and the
            // sub-task table without null checks.
            await ReloadSubTasks();
        }

        async Task ReloadSubTasks()
        {
            var subTasksResult = await AppDelegate.WorkOrderManager.GetWorkOrderSubTasks(WorkOrderId);
            WorkOrderSubTasks = subTasksResult.Data ?? new List<WorkOrderSubTask>();
            workOrderDetailHeaderView.SubTaskCount = WorkOrderSubTasks.Count;
            // A new source over the fresh list replaces the old one before ReloadData, so the
            // table drops the rows of an earlier load.
            subTaskTableSource = new SubTaskTableSource(WorkOrderSubTasks, this);
            workOrderSubtaskTableView.Source = subTaskTableSource;
            workOrderSubtaskTableView.ReloadData();
        }

        /// <summary>
        /// The status chosen in the status pop-up (AppConstants.WorkOrderStatus).
        /// </summary>
        internal async void ChangeWorkOrderStatus(int workOrderStatus)
        {
            // A second pick while the request is in flight is ignored. The flag is cleared before
            // the reload, so a new change may start during it.
            if (isChangingWoStatus)
            {
                return;
            }
            isChangingWoStatus = true;
            statusSelectedFromChangeStatusPopup = workOrderStatus;
            var result = await AppDelegate.WorkOrderManager.ChangeWorkOrderStatus(WorkOrderDetail.Id, workOrderStatus);
            isChangingWoStatus = false;
            // The screen reloads whether the change succeeded or not. On success the toast shows
            // result.Data. On failure it shows result.Message, or the generic text when that is
            // null, because ?? binds only to the failure branch.
            await ProcessLoaderDialog();
            ReusableMethods.ShowToastMessage(result.IsSuccess ? result.Data : result.Message ?? Messages.SomethingWentWrong, View);
        }

        /// <summary>
        /// The priority chosen in the priority pop-up (AppConstants.WorkOrderPriority).
        /// </summary>
        internal async void ChangeWorkOrderPriority(int workOrderPriority)
        {
            if (isChangingWoPriority)
            {
                return;
            }
            isChangingWoPriority = true;
            prioritySelectedFromChangePriorityPopup = workOrderPriority;
            var result = await AppDelegate.WorkOrderManager.ChangeWorkOrderPriority(WorkOrderDetail.Id, workOrderPriority);
            isChangingWoPriority = false;
            await ProcessLoaderDialog();
            ReusableMethods.ShowToastMessage(result.IsSuccess ? result.Data : result.Message ?? Messages.SomethingWentWrong, View);
        }

        partial void BackButton_TouchedUp(UIButton sender)
        {
            GoBack();
        }

        partial void EditButton_TouchedUp(UIButton sender)
        {
            var workOrderEditViewController = UIStoryboard.FromName("WorkOrder", null).InstantiateViewController("WorkOrderEditViewController") as WorkOrderEditViewController;
            workOrderEditViewController.WorkOrderId = WorkOrderDetail.Id;
            isBack = true;
            NavigationController.PushViewController(workOrderEditViewController, true);
        }

        partial void SendEmailBtn_TouchedUp(UIButton sender)
        {
            var sendEmailViewController = UIStoryboard.FromName("WorkOrder", null).InstantiateViewController("SendEmailViewController") as SendEmailViewController;
            sendEmailViewController.WorkOrderId = WorkOrderDetail.Id;
            sendEmailViewController.FacilityId = WorkOrderDetail.FacilityId;
            sendEmailViewController.CheckGetWorkOrderSummaryCall = true;
            isBack = true;
            NavigationController.PushViewController(sendEmailViewController, true);
        }
    }
}
