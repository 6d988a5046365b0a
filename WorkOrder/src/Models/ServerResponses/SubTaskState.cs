/*
 * Two sub-task states numbered from 1, so 0 names neither.
 */
namespace WorkOrder.Models.ServerResponses
{
    public enum SubTaskState
    {
        Open = 1,
        Closed = 2
    }
}
