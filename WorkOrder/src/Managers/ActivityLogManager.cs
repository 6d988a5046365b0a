/*
 * Fetches the activity log in pages and its total entry count through RestAPI's static GET helper.
 * The two calls share no state. Either request can be cancelled through the optional token source.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services;

namespace WorkOrder.Managers
{
    public class ActivityLogManager
    {
        public async Task<IRestResult<List<ActivityLogModel>>> GetActivityLog(int offset, int limit, CancellationTokenSource cancellationTokenSource = null)
        {
            // Offset and limit are sent as decimal strings, so offset 20 and limit 10 become "20"
            // and "10".
            var parameters = new Dictionary<string, string>
            {
                { "offset", offset.ToString() },
                { "limit", limit.ToString() }
            };

            return await RestAPI.GetAsync<List<ActivityLogModel>>("api/ActivityLog/get-list-for-mobile", parameters, cancellationTokenSource);
        }

        public async Task<IRestResult<int>> GetTotalActivityLogCount(CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.GetAsync<int>("api/ActivityLog/get-count-for-mobile", null, cancellationTokenSource);
        }
    }
}
