/*
 * Fetches the time zone list with one parameterless GET through RestAPI. The class holds no state.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services;

namespace WorkOrder.Managers
{
    public class ProfileManager
    {
        public async Task<IRestResult<List<TimezonesListResponseModel>>> GetTimezonesListAsync(CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.GetAsync<List<TimezonesListResponseModel>>("api/timezones", null, cancellationTokenSource);
        }
    }
}
