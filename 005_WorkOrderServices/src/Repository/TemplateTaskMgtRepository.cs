using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Task templates in the "templatetaskmgt" collection.
    /// </summary>
    public class TemplateTaskMgtRepository
    {
        private readonly LiteDbContext _db;

        public TemplateTaskMgtRepository(LiteDbContext db)
        {
            _db = db;
        }

        public List<C3_TaskMgtTemplate> Select()
        {
            return _db.TaskMgtTemplate.FindAll().ToList();
        }

        public C3_TaskMgtTemplate GetItem(int id)
        {
            return _db.TaskMgtTemplate.FindById(id);
        }

        public bool Delete(int id)
        {
            return _db.TaskMgtTemplate.Delete(id);
        }

        public bool Save(C3_TaskMgtTemplate obj)
        {
            if (obj.Id == 0)
            {
                _db.TaskMgtTemplate.Insert(obj);
                return true;
            }
            return _db.TaskMgtTemplate.Update(obj);
        }
    }
}
