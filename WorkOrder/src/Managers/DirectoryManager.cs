/*
 * Wraps the vendor directory, vendor notes, email sending and several company, facility and work
 * order lookups as calls to RestAPI. The class holds no state. Each method builds a path or a
 * parameter set, awaits one GET or POST, and returns the typed result unchanged. No method needs
 * another to have run first. The note-editing calls take a note id, which the caller has to
 * supply.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services;

namespace WorkOrder.Managers
{
    public class DirectoryManager
    {
        public async Task<IRestResult<DirectoryApiModel>> GetDirectoryList(DirectoryFilterModel directory, CancellationTokenSource cancellationTokenSource = null)
        {
            // Sorting is fixed to name ascending whatever the filter holds. Start, Limit and
            // CompanyId come from the filter model, and FilterKey is passed as is, so it may be
            // null.
            var parameters = new Dictionary<string, string>
            {
                { "Start", directory.Start.ToString() },
                { "Limit", directory.Limit.ToString() },
                { "CompanyId", directory.CompanyId.ToString() },
                { "FilterKey", directory.FilterKey },
                { "SortBy", "name" },
                { "SortDir", "asc" },
                { "VendorTypeId", directory.VendorTypeId==0? null : directory.VendorTypeId.ToString()}
            };

            // Unlike the other lookups in this class, this one goes through
            // GetWithNoDefaultValueAsync rather than GetAsync.
            return await RestAPI.GetWithNoDefaultValueAsync<DirectoryApiModel>("api/Vendor/list", parameters, cancellationTokenSource);
        }

        public async Task<IRestResult<DirectoryDetailModel>> GetDirectoryDetail(int vendorId, CancellationTokenSource cancellationTokenSource = null)
        {
            // The vendor id goes into the path, so id 42 gives "api/Vendor/get-detail/42".
            var URL = $"api/Vendor/get-detail/{vendorId}";
            return await RestAPI.GetAsync<DirectoryDetailModel>(URL, null, cancellationTokenSource);
        }

        public async Task<IRestResult<List<DirectoryGetNotesModel>>> GetVendorNotesList(int vendorId, CancellationTokenSource cancellationTokenSource = null)
        {
            var URL = $"api/VendorNote/list/{vendorId}";
            return await RestAPI.GetAsync<List<DirectoryGetNotesModel>>(URL, null, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> AddVendorNote(int vendorId, string vendorNotes, CancellationTokenSource cancellationTokenSource = null)
        {
            // Note creation sends the lower-case keys vendorId and note, while EditVendorNote
            // sends Id and Note, so each endpoint gets the casing shown in its own method.
            var parameters = new Dictionary<string, string>
            {
                { "vendorId", vendorId.ToString() },
                { "note", vendorNotes }
            };

            return await RestAPI.PostAsync<string>("api/VendorNote/add", parameters, cancellationTokenSource);
        }

        public async Task<IRestResult<DirectoryGetNotesToEditModel>> GetVendorNotesToEdit(int notesId, CancellationTokenSource cancellationTokenSource = null)
        {
            var URL = $"api/VendorNote/get-for-edit/{notesId}";
            return await RestAPI.GetAsync<DirectoryGetNotesToEditModel>(URL, null, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> EditVendorNote(int noteId, string note, CancellationTokenSource cancellationTokenSource = null)
        {
            var parameters = new Dictionary<string, string>
            {
                { "Id", noteId.ToString() },
                { "Note", note}
            };

            return await RestAPI.PostAsync<string>("api/VendorNote/edit", parameters, cancellationTokenSource);
        }

        /// <summary>
        /// param is posted unchanged as the body, so the caller decides its shape.
        /// </summary>
        public async Task<IRestResult<string>> SendSingleEmail(object param, CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.PostAsync<string>("api/email/send-single", param, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> SendEmail(object param, CancellationTokenSource cancellationTokenSource = null)
        {
            // Posts to the work order report-issue endpoint, not the email endpoint, with the
            // caller's object passed as is.
            return await RestAPI.PostAsync<string>("api/WorkOrder/report-issue", param, cancellationTokenSource);
        }

        public async Task<IRestResult<ComapanyUserModel>> GetComapnyUser(string id, CancellationTokenSource cancellationTokenSource = null)
        {
            // The string id is appended to the path directly, with no encoding done in this
            // method.
            return await RestAPI.GetAsync<ComapanyUserModel>("api/Company/get-account-owner-detail/" + id, null, cancellationTokenSource);
        }

        public async Task<IRestResult<List<AssignedUserModel>>> GetAssignedUsersList( int id, CancellationTokenSource cancellationTokenSource = null)
        {
            // Interpolating true gives "True", so id 12 yields the path suffix "12/True/True".
            var str = $"{id}/{true}/{true}";
            return await RestAPI.GetAsync<List<AssignedUserModel>>("api/Facility/get-assigned-users-list/" + str, null, cancellationTokenSource);
        }


        public async Task<IRestResult<FacilityUserModel>> GetFacilityUser(int id, CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.GetAsync<FacilityUserModel>("api/Facility/get-property-manager-detail/" + id, null, cancellationTokenSource);
        }

        public async Task<IRestResult<WorkOrderSummaryModel>> GetWorkOrderSummary(int id, CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.GetAsync<WorkOrderSummaryModel>("api/WorkOrder/get-summary/" + id, null, cancellationTokenSource);
        }

        public async Task<IRestResult<List<VendorTypeListModel>>> GetVendorTypesList(CancellationTokenSource cancellationTokenSource = null)
        {
            // Takes no filter and asks for the whole vendor type list.
            return await RestAPI.GetAsync<List<VendorTypeListModel>>("api/Vendor/get-type-select-list-items", null, cancellationTokenSource);
        }
    }
}
