/*
 * Gives the system-log collection the shared LiteRepository operations, plus lookup by id and
 * clearing of every entry.
 */
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// System log entries in the "systemLog" collection.
    /// </summary>
    public class SystemLogRepository : LiteRepository<C3_SystemLog>
    {
        public SystemLogRepository(LiteDbContext db) : base(db.SystemLogs, it => it.Id)
        {
        }

        public C3_SystemLog GetItem(int id)
        {
            return FindById(id);
        }

        public bool Delete()
        {
            // Always true, even when the collection was already empty.
            return DeleteAll();
        }
    }
}
