/*
 * Sends account requests: logging in, refreshing the token, recovering and resetting a password,
 * reading and updating a profile, and checking whether a password reset is required. The class
 * holds no state, so each method is one independent awaited call to RestAPI that returns its typed
 * result. The password change and reset calls build the confirmation field from the same new
 * password, so callers never pass a separate confirmation.
 */
using System.Threading;
using System.Threading.Tasks;
using WorkOrder.Constants;
using WorkOrder.Models;
using WorkOrder.Services;

namespace WorkOrder.Managers
{
    public class LoginManager
    {
        /// <summary>
        /// The constructor is empty because the class has no fields to set up.
        /// </summary>
        public LoginManager()
        {
        }

        public async Task<IRestResult<string>> CreateLogin(string userName, string password, CancellationTokenSource cancellationTokenSource = null)
        {
            // The Credentials object is posted as the body, and the reply is read as a string.
            var Credentials = new Credentials()
            {
                Username= userName,
                Password= password,
            };

            return await RestAPI.PostAsync<string>("api/Account/token", Credentials, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> GetUpdatedToken(CancellationTokenSource cancellationTokenSource = null)
        {
            // Sends no parameters and reads the reply as a string.
            return await RestAPI.GetAsync<string>("api/Account/get-updated-token", null, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> ForgotPassword(string email, CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.PostAsync<string>("api/Account/recover", new { Email = email }, cancellationTokenSource);
        }

        public async Task<IRestResult<string>> ResetPassword(string key, string secret, string password, CancellationTokenSource cancellationTokenSource = null)
        {
            // password fills both newPassword and newPasswordConfirm, so the two always match, and
            // key and secret are passed through unchanged.
            return await RestAPI.PostAsync<string>("api/Account/reset", new { key = key, secret = secret, newPassword = password, newPasswordConfirm= password }, cancellationTokenSource);
        }

        public async Task<IRestResult<ProfileApiModel>> GetProfile(string UserId,  CancellationTokenSource cancellationTokenSource = null)
        {
            // UserId is appended to the path without encoding.
            return await RestAPI.GetAsync<ProfileApiModel>("api/account/get-detail/" + UserId, null, cancellationTokenSource);
        }

        public async Task<IRestResult<ProfileApiModel>> UpdateProfile(object param, CancellationTokenSource cancellationTokenSource = null)
        {
            return await RestAPI.PostAsync<ProfileApiModel>("api/account/update-profile", param, cancellationTokenSource);
        }

        public async Task<IRestResult<ProfileApiModel>> ChangePassword(string currentPassword, string newPassword, CancellationTokenSource cancellationTokenSource = null)
        {
            // ConfirmPassword repeats newPassword, so the pair always agrees.
            var parameter = new
            {
                CurrentPassword = currentPassword,
                NewPassword = newPassword,
                ConfirmPassword = newPassword
            };

            return await RestAPI.PostAsync<ProfileApiModel>("api/Account/change-password",parameter, cancellationTokenSource);
        }

        public async Task<IRestResult<ProfileApiModel>> ChangeResetPassword(string newPassword, CancellationTokenSource cancellationTokenSource = null)
        {
            // Unlike ChangePassword, this sends no current password and takes its URL from
            // APIConstants.
            var parameter = new
            {
                NewPassword = newPassword,
                ConfirmPassword = newPassword
            };

            return await RestAPI.PostAsync<ProfileApiModel>(APIConstants.ChangeResetPasswordURL, parameter, cancellationTokenSource);
        }

        public async Task<IRestResult<bool>> CheckUserNeedPasswordReset(CancellationTokenSource cancellationTokenSource = null)
        {
            // The reply is read as a bool.
            return await RestAPI.GetAsync<bool>(APIConstants.UserNeedPasswordResetURL, null, cancellationTokenSource);
        }
    }
}
