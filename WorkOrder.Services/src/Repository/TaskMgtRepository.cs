/*
 * Stores task records through LiteRepository and adds lookup by id, clearing of all records, batch
 * delete, batch save and an update that never inserts.
 */
using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Tasks in the "taskmanagement" collection.
    /// </summary>
    public class TaskMgtRepository : LiteRepository<C3_TaskMgt>
    {
        public TaskMgtRepository(LiteDbContext db) : base(db.TaskMgt, it => it.Id)
        {
        }

        public C3_TaskMgt GetItem(int id)
        {
            return FindById(id);
        }

        public bool Delete()
        {
            return DeleteAll();
        }

        public bool BatchDelete(List<int> ids)
        {
            return Collection.DeleteMany(it => ids.Contains(it.Id)) > 0;
        }

        public int BatchSave(List<C3_TaskMgt> items)
        {
            // Every item is tried; the result counts those whose Save returned true.
            return items.Count(Save);
        }

        public bool Updata(C3_TaskMgt obj)
        {
            // Unlike Save, an Id of 0 is not inserted; the result is false when no stored record
            // has the Id.
            return Collection.Update(obj);
        }
    }
}
