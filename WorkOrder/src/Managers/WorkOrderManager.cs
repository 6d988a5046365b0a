using System.Threading;
using System.Threading.Tasks;

using WorkOrder.Models.ServerResponses;
using WorkOrder.Models;
using WorkOrder.Services;
using WorkOrder.Helpers;
using System.Collections.Generic;
using System;

namespace WorkOrder.Managers
{
    /// <summary>
    /// Thin client over RestAPI: each method builds a route and payload and returns the IRestResult
    /// unchanged, with no local state.
    /// </summary>
    public class WorkOrderManager
    {
        public WorkOrderManager()
        {
        }

        /// <summary>
        /// Builds "?facilityIds=a&amp;facilityIds=b&amp;" with a trailing ampersand, so callers can
        /// append more parameters directly. An empty list yields an empty string, not "?".
        /// </summary>
        string GetUnitAndAssigneeQueryStringForFilter(List<string> facilityIds)
        {
            // The "?" is added only when there is at least one id, so an empty list leaves the
            // route without a query string.
            string queryString = facilityIds.Count > 0 ? "?" : string.Empty;
            facilityIds.ForEach(facilityId =>
            {
                // Ids are inserted as given, without URL encoding, so an id holding '&' or '='
                // would change the query.
                queryString += $"facilityIds={facilityId}&";
            }
            );
            return queryString;
        }

        /// <summary>
        /// Change notification prefrences for a user
        /// </summary>
        /// <returns> returns the success message. </returns>
        /// <param name="param">Param.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> ChangeNotificationPrefrences(object param, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PostAsync<string>("api/workOrder/set-notifications-preferences", param, cancellationTokenSource);
        /// <summary>
        /// Get all associated facilities in / and logged in user's company.
        /// </summary>
        /// <returns>The work order facilities.</returns>
        /// <param name="companyId">Company identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<AddWorkOrderFacilitiesList>>> GetWorkOrderFacilities(string companyId, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<AddWorkOrderFacilitiesList>>($"api/facility/get-select-list-items/{companyId}", null, cancellationTokenSource);

        /// <summary>
        /// Get all associated units for facility
        /// </summary>
        /// <returns>The work order units.</returns>
        /// <param name="faciliyId">Selected / Associated facility identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<AddWorkOrderUnitsList>>> GetWorkOrderUnits(string faciliyId, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<AddWorkOrderUnitsList>>($"api/unit/get-select-list-items/{faciliyId}", null, cancellationTokenSource);

        /// <summary>
        /// Gets the work order assignees list.
        /// </summary>
        /// <returns>The work order assignees.</returns>
        /// <param name="facilityId">Facility identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<AddWorkOrderAssigneesList>>> GetWorkOrderAssignees(string facilityId, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<AddWorkOrderAssigneesList>>($"api/Facility/get-assigned-users-list/{facilityId}/{true}/{true}", null, cancellationTokenSource);

        /// <summary>
        /// Unlike the assignee filter, no further parameters follow, so a non-empty list leaves a
        /// trailing '&amp;' on the URL.
        /// </summary>
        public async Task<IRestResult<List<AddWorkOrderUnitsList>>> GetWorkOrderUnitsForFilter(List<string> faciliyIds, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<AddWorkOrderUnitsList>>($"api/unit/get-select-list-items-by-facility-ids{GetUnitAndAssigneeQueryStringForFilter(faciliyIds)}", null, cancellationTokenSource);

        /// <summary>
        /// Gets the work order assignees for filter.
        /// </summary>
        /// <returns>The work order assignees for filter.</returns>
        /// <param name="facilityIds">Facility identifiers.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<AddWorkOrderAssigneesList>>> GetWorkOrderAssigneesForFilter(List<string> facilityIds, CancellationTokenSource cancellationTokenSource = null)
        {
            // Reuses the filter string so the flags below can be appended straight after its
            // trailing '&'.
            string queryString = GetUnitAndAssigneeQueryStringForFilter(facilityIds);
            // With no facility ids the helper returns empty, so "?" is supplied here to keep the
            // appended flags a valid query string.
            if (string.IsNullOrEmpty(queryString))
                queryString = "?";
            // Example with ids ["1","2"]:
            // "...multi-select?facilityIds=1&facilityIds=2&onlyActiveUserGroups=True&onlyActiveUsers=True".
            // bool interpolates as "True".
            return await RestAPI.GetAsync<List<AddWorkOrderAssigneesList>>($"api/Facility/get-assigned-users-list-by-facility-ids-multi-select{queryString}onlyActiveUserGroups={true}&onlyActiveUsers={true}", null, cancellationTokenSource);
        }

        /// <summary>
        /// Gets the company assignees.
        /// </summary>
        /// <returns>The company assignees.</returns>
        /// <param name="companyId">Company identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<AddWorkOrderAssigneesList>>> GetCompanyAssignees(string companyId, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<AddWorkOrderAssigneesList>>($"api/account/get-list-by-company-id-with-assigned-to-work-order/{companyId}", null, cancellationTokenSource);

        /// <summary>
        /// Gets the work order categories.
        /// </summary>
        /// <returns>The work order categories.</returns>
        /// <param name="companyId">Company identifier.</param>
        /// <param name="includeInactiveHavingWorkOrders">If set to <c>true</c> include inactive.</param>
        /// <param name="considerOnlyOpenWorkOrdersElseClosed">If set to <c>true</c> filters the list by work orders state.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<AddWorkOrderCategoriesList>>> GetWorkOrderCategories(string companyId, bool includeInactiveHavingWorkOrders, bool considerOnlyOpenWorkOrdersElseClosed, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<AddWorkOrderCategoriesList>>($"api/WorkOrder/get-category-select-list-items/{companyId}/{includeInactiveHavingWorkOrders.ToString()}/{considerOnlyOpenWorkOrdersElseClosed.ToString()}", null, cancellationTokenSource);

        /// <summary>
        /// Gets the company created by users list.
        /// </summary>
        /// <returns>The company created by users list.</returns>
        /// <param name="companyId">Company identifier.</param>
        /// <param name="onlyOpenWorkOrders">If set to <c>true</c> only open work orders list is considered for creators list else all the work orders.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<CreatedByUserModel>>> GetCompanyCreatedByUsersList(string companyId, bool onlyOpenWorkOrders, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<CreatedByUserModel>>($"api/account/get-users-by-company-id-with-work-order-creators/{companyId}/{onlyOpenWorkOrders.ToString()}", null, cancellationTokenSource);

        /// <summary>
        /// Adds the work order.
        /// </summary>
        /// <returns>The work order.</returns>
        /// <param name="param">Parameter.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> AddWorkOrder(object param, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PostAsync<string>("api/WorkOrder/add", param, cancellationTokenSource);

        /// <summary>
        /// Gets the work order notes to edit.
        /// </summary>
        /// <returns>The work order notes to edit.</returns>
        /// <param name="notesId">Notes identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<WorkOrderGetNotesToEditModel>> GetWorkOrderNotesToEdit(int notesId, CancellationTokenSource cancellationTokenSource = null)
            =>await RestAPI.GetAsync<WorkOrderGetNotesToEditModel>($"api/WorkOrder/get-note-for-edit/{notesId}", null, cancellationTokenSource);

        /// <summary>
        /// Posts the caller's object as is, so its shape must match what the edit endpoint expects.
        /// </summary>
        public async Task<IRestResult<string>> EditWorkOrder(object param, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PostAsync<string>("api/WorkOrder/edit", param, cancellationTokenSource);

        /// <summary>
        /// Deletes the workorder.
        /// </summary>
        /// <returns>The workorder.</returns>
        /// <param name="workOrderId">Work order identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> DeleteWorkOrder(int workOrderId, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PostAsync<string>($"api/WorkOrder/delete/{workOrderId}", null, cancellationTokenSource);

        #region WorkOrderDetailDescription
        /// <summary>
        /// Uses the same route as GetWorkOrderDetail, but the id is passed as a string and put into
        /// the path unchanged.
        /// </summary>
        public async Task<IRestResult<WorkOrderDetailModel>> GetWorkOrderDescription(string WorkOrderId, CancellationTokenSource cancellationTokenSource = null)
           => await RestAPI.GetAsync<WorkOrderDetailModel>($"api/workOrder/get-detail/{WorkOrderId}", null, cancellationTokenSource);

        /// <summary>
        /// Gets the work order list of assigned to all.
        /// </summary>
        /// <returns>The work order list assigned to all.</returns>
        /// <param name="request">Request.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<WorkOrderApiModel>> GetWorkOrderListAssignedToAll(WorkOrderFilterModel request, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PostAsync<WorkOrderApiModel>("api/workOrder/list", request, cancellationTokenSource);

        /// <summary>
        /// Gets the work order list of assigned to me.
        /// </summary>
        /// <returns>The work order list assigned to me.</returns>
        /// <param name="request">Request.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<WorkOrderApiModel>> GetWorkOrderListAssignedToMe(WorkOrderFilterModel request, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PostAsync<WorkOrderApiModel>("api/workOrder/list-assigned-to-me", request, cancellationTokenSource);

        /// <summary>
        /// Gets the work order detail.
        /// </summary>
        /// <returns>The work order detail.</returns>
        /// <param name="Id">Identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<WorkOrderDetailModel>> GetWorkOrderDetail(int Id, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<WorkOrderDetailModel>($"api/workOrder/get-detail/{Id}", null, cancellationTokenSource);

        #endregion

        #region WorkOrderSubTasks

        /// <summary>
        /// Sub-task routes use "work-order" with a hyphen, unlike the "workOrder" routes elsewhere
        /// in this class.
        /// </summary>
        public async Task<IRestResult<List<WorkOrderSubTask>>> GetWorkOrderSubTasks(int Id, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<WorkOrderSubTask>>($"api/work-order/{Id}/sub-tasks", null, cancellationTokenSource);

        /// <summary>
        /// Adds the work order sub task.
        /// </summary>
        /// <returns>The work order sub task.</returns>
        /// <param name="workOrderId">Work order identifier.</param>
        /// <param name="unitId">Unit identifier.</param>
        /// <param name="task">Task.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<WorkOrderSubTask>> AddWorkOrderSubTask(int workOrderId, int unitId, string task, CancellationTokenSource cancellationTokenSource = null)
        {
            // Property names here become the JSON field names the endpoint reads, so renaming them
            // changes the request.
            var param = new { WorkOrderId = workOrderId, UnitId = unitId, Task = task };
            return await RestAPI.PostAsync<WorkOrderSubTask>("api/work-order/sub-tasks", param, cancellationTokenSource);
        }
        /// <summary>
        /// Edits the work order sub task.
        /// </summary>
        /// <returns>The work order sub task.</returns>
        /// <param name="subtaskId">Subtask identifier.</param>
        /// <param name="unitId">Unit identifier.</param>
        /// <param name="task">Task.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> EditWorkOrderSubTask(int subtaskId, int unitId, string task, CancellationTokenSource cancellationTokenSource = null)
        {
            // The work order id is not sent, because the sub-task is identified by subtaskId in
            // the route.
            var param = new { UnitId = unitId, Task = task };
            return await RestAPI.PutAsync<string>($"api/work-order/sub-tasks/{subtaskId}", param, cancellationTokenSource);
        }

        /// <summary>
        /// Changes the work order subtask state.
        /// </summary>
        /// <returns>The work order sub task state.</returns>
        /// <param name="subtaskId">Subtask identifier.</param>
        /// <param name="subtaskState">Subtask state. Active / Completed / Deleted</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> ChangeWorkOrderSubTaskState(int subtaskId, SubTaskState subtaskState, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PutAsync<string>($"api/work-order/sub-tasks/{subtaskId}/{(int)subtaskState}", null, cancellationTokenSource);

        /// <summary>
        /// Deletes the work order sub task.
        /// </summary>
        /// <returns>The work order sub task.</returns>
        /// <param name="subtaskId">Subtask identifier.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> DeleteWorkOrderSubTask(int subtaskId, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.DeleteAsync<string>($"api/work-order/sub-tasks/{subtaskId}", cancellationTokenSource);

        #endregion

        #region WorkOrderImage

        /// <summary>
        /// Uploads a photo not yet tied to a work order. The returned AddPhoto describes the stored
        /// file.
        /// </summary>
        public async Task<IRestResult<AddPhoto>> UploadImage(byte[] image, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.UploadImageAsync<AddPhoto>("api/workOrder/upload-photo", image, cancellationTokenSource);

        /// <summary>
        /// Uploads the image with work order identifier.
        /// </summary>
        /// <returns>The image with work order identifier.</returns>
        /// <param name="workOrderId">Work order identifier.</param>
        /// <param name="image">Image.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<AddPhoto>> UploadImageWithWorkOrderID(int workOrderId, byte[] image, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.UploadImageAsync<AddPhoto>($"api/WorkOrder/upload-work-order-photo/{workOrderId}", image, cancellationTokenSource);

        /// <summary>
        /// Uploads the image profile.
        /// </summary>
        /// <returns>The image profile.</returns>
        /// <param name="profileId">Profile identifier.</param>
        /// <param name="image">Image.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<AddPhoto>> UploadImageProfile(string profileId, byte[] image, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.UploadProfileImageAsync<AddPhoto>("api/Account/upload-file", profileId, image, cancellationTokenSource);

        /// <summary>
        /// Deletes the image.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="filename">Filename of the image to be deleted.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> DeleteImage(string filename, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.PostAsync<string>($"api/workOrder/delete-photo/{filename}", null, cancellationTokenSource);

        #endregion

        #region NavigatingFromCreatedView
        /// <summary>
        /// Returns the company name as a plain string result.
        /// </summary>
        public async Task<IRestResult<string>> GetCompanyName(string companyId, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<string>($"api/company/get-name-by-id/{companyId}", null, cancellationTokenSource);

        #endregion


        /// <summary>
        /// Fetches the activity log entries for the work order whose id is Id.
        /// </summary>
        public async Task<IRestResult<List<WorkOrderLog>>> GetWorkOrderActivityLog(int Id, CancellationTokenSource cancellationTokenSource = null)
           => await RestAPI.GetAsync<List<WorkOrderLog>>($"api/workOrder/get-activity-logs/{Id}", null, cancellationTokenSource);


        /// <summary>
        /// Gets the list of work order notes.
        /// </summary>
        /// <returns>The work order notes.</returns>
        /// <param name="Id">Work order Id </param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<List<NoteApiModel>>> GetWorkOrderNotes(int Id, CancellationTokenSource cancellationTokenSource = null)
            => await RestAPI.GetAsync<List<NoteApiModel>>($"api/workOrder/get-notes/{Id}", null, cancellationTokenSource);

        /// <summary>
        /// Adds the work order note.
        /// </summary>
        /// <returns>The work order note.</returns>
        /// <param name="workOrderId">Work order identifier.</param>
        /// <param name="workOrderNote">Work order note.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> AddWorkOrderNote(int workOrderId, string workOrderNote, CancellationTokenSource cancellationTokenSource = null)
        {
            // Every value is sent as a string, so the work order id goes out in its ToString form.
            var param = new Dictionary<string, string>
            {
                { "workOrderId", workOrderId.ToString() },
                { "note", workOrderNote },
            };
            return await RestAPI.PostAsync<string>("api/WorkOrder/add-note", param, cancellationTokenSource);
        }

        /// <summary>
        /// Edits the note.
        /// </summary>
        /// <returns>The note.</returns>
        /// <param name="workOrderId">Work order identifier.</param>
        /// <param name="noteId">Note identifier.</param>
        /// <param name="note">Note.</param>
        /// <param name="cancellationTokenSource">Cancellation token source.</param>
        public async Task<IRestResult<string>> EditNote(int workOrderId, int noteId, string note, CancellationTokenSource cancellationTokenSource = null)
        {
            // Key casing differs from AddWorkOrderNote ("WorkOrderId" here, "workOrderId" there).
            // Keep each one as the endpoint expects it.
            var param = new Dictionary<string, string>
            {
                { "Id", noteId.ToString() },
                { "note", note },
                { "WorkOrderId", workOrderId.ToString() }
            };
            return await RestAPI.PostAsync<string>("api/WorkOrder/edit-note", param, cancellationTokenSource);
        }

        /// <summary>
        /// The status is sent as a raw int under "statusId". The caller must pass the server's
        /// numeric status code.
        /// </summary>
        public async Task<IRestResult<string>> ChangeWorkOrderStatus(int workOrderId, int workOrderStatus, CancellationTokenSource cancellationTokenSource = null)
        {
            // The anonymous property names set the JSON fields "workOrderId" and "statusId".
            var param = new
            {
                workOrderId,
                statusId = workOrderStatus
            };
            return await RestAPI.PostAsync<string>("api/workOrder/update-workorder-status", param, cancellationTokenSource);
        }

        /// <summary>
        /// The priority is sent as a raw int under "workOrderPriority".
        /// </summary>
        public async Task<IRestResult<string>> ChangeWorkOrderPriority(int workOrderId, int workOrderPriority, CancellationTokenSource cancellationTokenSource = null)
        {
            var param = new
            {
                workOrderId,
                workOrderPriority
            };
            return await RestAPI.PostAsync<string>("api/workOrder/update-priority", param, cancellationTokenSource);
        }
    }
}
