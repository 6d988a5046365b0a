using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Tasks in the "taskmanagement" collection.
    /// </summary>
    public class TaskMgtRepository
    {
        private readonly LiteDbContext _db;

        public TaskMgtRepository(LiteDbContext db)
        {
            _db = db;
        }

        public List<C3_TaskMgt> Select()
        {
            return _db.TaskMgt.FindAll().ToList();
        }

        public C3_TaskMgt GetItem(int id)
        {
            return _db.TaskMgt.FindById(id);
        }

        public bool Delete()
        {
            _db.TaskMgt.DeleteAll();
            return true;
        }

        public bool Delete(int id)
        {
            return _db.TaskMgt.Delete(id);
        }

        public bool BatchDelete(List<int> ids)
        {
            return _db.TaskMgt.DeleteMany(it => ids.Contains(it.Id)) > 0;
        }

        public bool Save(C3_TaskMgt obj)
        {
            if (obj.Id == 0)
            {
                _db.TaskMgt.Insert(obj);
                return true;
            }
            return _db.TaskMgt.Update(obj);
        }

        public int BatchSave(List<C3_TaskMgt> items)
        {
            return items.Count(Save);
        }

        public bool Updata(C3_TaskMgt obj)
        {
            return _db.TaskMgt.Update(obj);
        }
    }
}
