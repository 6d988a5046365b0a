/*
 * Outcome of a REST call; the generic interface adds typed Data.
 */
namespace WorkOrder.Services
{
    public interface IRestResult
    {
        bool IsSuccess { get; }

        string Message { get; set; }

        int StatusCode { get; set; }
    }

    public interface IRestResult<T> : IRestResult
    {
        T Data { get; set; }
    }
}
