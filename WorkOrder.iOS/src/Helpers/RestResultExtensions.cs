using WorkOrder.Services;

namespace WorkOrder.iOS
{
    /// <summary>
    /// How a call to the server failed: it answered with an error (APIError), or no answer came
    /// (Exception); None when it succeeded.
    /// </summary>
    public enum RestErrorTypes
    {
        None,
        APIError,
        Exception
    }

    public static class RestResultExtensions
    {
        /// <summary>
        /// True when the server refused the token, so the user must sign in again.
        /// </summary>
        public static bool IsLoginRequired(this IRestResult result)
        {
            return result != null && result.StatusCode == 401;
        }

        extension(IRestResult result)
        {
            /// <summary>
            /// The core reports a call that got no answer with status 500 (or 0 for a cast
            /// failure); a server error answers 5xx too.
            /// </summary>
            public RestErrorTypes ErrorType => result.IsSuccess
                ? RestErrorTypes.None
                : (result.StatusCode == 0 || result.StatusCode >= 500 ? RestErrorTypes.Exception : RestErrorTypes.APIError);
        }
    }
}
