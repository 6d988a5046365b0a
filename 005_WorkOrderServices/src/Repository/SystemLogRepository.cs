using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// System log entries in the "systemLog" collection.
    /// </summary>
    public class SystemLogRepository
    {
        private readonly LiteDbContext _db;

        public SystemLogRepository(LiteDbContext db)
        {
            _db = db;
        }

        public List<C3_SystemLog> Select()
        {
            return _db.SystemLogs.FindAll().ToList();
        }

        public C3_SystemLog GetItem(int id)
        {
            return _db.SystemLogs.FindById(id);
        }

        public bool Delete()
        {
            _db.SystemLogs.DeleteAll();
            return true;
        }

        public bool Delete(int id)
        {
            return _db.SystemLogs.Delete(id);
        }

        public bool Save(C3_SystemLog item)
        {
            if (item.Id == 0)
            {
                _db.SystemLogs.Insert(item);
                return true;
            }
            return _db.SystemLogs.Update(item);
        }
    }
}
