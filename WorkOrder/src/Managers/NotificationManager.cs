/*
 * Reads notification pages and counts, marks notifications as read and removes an assignee. Each
 * of these is one awaited RestAPI call, with no state shared between calls. Both counts come back
 * as strings, so callers have to parse them.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WorkOrder.Models;
using WorkOrder.Services;

namespace WorkOrder.Managers
{
    public class NotificationManager
    {
        /// <summary>
        /// The parameter order is pageSize then offset, the reverse of
        /// ActivityLogManager.GetActivityLog, so positional arguments must not be swapped between
        /// the two.
        /// </summary>
        public async Task<IRestResult<List<NotificationApiModel>>> GetActiveNotificationList(int pageSize, int offset, CancellationTokenSource cancellationTokenSource = null)
        {
            // pageSize is sent under the key Limit, so pageSize 25 with offset 50 sends Limit "25"
            // and Offset "50".
            var parameters = new Dictionary<string, string>
            {
                { "Limit", pageSize.ToString() },
                { "Offset", offset.ToString() }
            };

            return await RestAPI.GetAsync<List<NotificationApiModel>>("api/Notification/get-for-mobile", parameters, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> GetTotalNotificationCount(CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.GetAsync<string>("api/Notification/get-total-count-for-mobile", null, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> GetActiveNotificationCount(CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.GetAsync<string>("api/Notification/get-count-for-mobile", null, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> MarkNotificationAsReaded(string notificationId, CancellationTokenSource cancellationTokenSource = null)
        {
            // The named arguments skip the body parameter, so PostAsync's default for it applies
            // and only the path carries the id.
            return await RestAPI.PostAsync<string>(url: $"api/Notification/mark-as-read/{notificationId}", cancellationTokenSource: cancellationTokenSource);
        }

        public async Task<IRestResult<string>> MarkAllNotificationsAsReaded(CancellationTokenSource cancellationTokenSource = null)
        {
            // Passes no id, so a single call covers every notification.
            return await RestAPI.PostAsync<string>(url: "api/notification/mark-all-as-read", cancellationTokenSource: cancellationTokenSource);
        }

        public async Task<IRestResult<string>> NotificationRemoveAssignee(string notificationId, CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.PostAsync<string>(url: "api/Notification/remove-assignee/" + notificationId, cancellationTokenSource: cancellationTokenSource);
        }
    }
}
