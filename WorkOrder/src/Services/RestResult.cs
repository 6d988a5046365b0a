namespace WorkOrder.Services
{
    /// <summary>
    /// Status code and message of a server call; any 2xx status counts as success.
    /// </summary>
    class RestResult : IRestResult
    {
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public string Message { get; set; }
        public int StatusCode { get; set; }
    }

    /// <summary>
    /// Pairs the status code and message from RestResult with the typed payload.
    /// </summary>
    class RestResult<T> : RestResult, IRestResult<T>
    {
        /// <summary>
        /// Left at default(T) on any error, including a JSON parse failure on a 200 response.
        /// </summary>
        public T Data { get; set; }
    }
}
