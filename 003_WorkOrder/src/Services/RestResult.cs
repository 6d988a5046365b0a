namespace WorkOrder.Services
{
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
