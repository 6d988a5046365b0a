using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Device groups in the "devicesgroup" collection; group "01" is the seeded default group.
    /// </summary>
    public class GroupRepository
    {
        private readonly LiteDbContext _db;

        public GroupRepository(LiteDbContext db)
        {
            _db = db;
        }

        public List<C3_DevicesGroup> Select()
        {
            return _db.DevicesGroup.FindAll().ToList();
        }

        public C3_DevicesGroup GetItem(int id)
        {
            return _db.DevicesGroup.FindById(id);
        }

        public bool Delete()
        {
            _db.DevicesGroup.DeleteAll();
            return true;
        }

        public bool Delete(int id)
        {
            return _db.DevicesGroup.Delete(id);
        }

        public bool Save(C3_DevicesGroup obj)
        {
            if (obj.Id == 0)
            {
                _db.DevicesGroup.Insert(obj);
                return true;
            }
            return _db.DevicesGroup.Update(obj);
        }

        /// <summary>
        /// Seeds the default group "01" when it is missing.
        /// </summary>
        public void InitData()
        {
            if (!_db.DevicesGroup.Exists(it => it.GroupID == "01"))
            {
                _db.DevicesGroup.Insert(new C3_DevicesGroup { GroupID = "01", GroupName = "Supervisor" });
            }
        }

        /// <summary>
        /// Inserts the rows as new records, in the order given.
        /// </summary>
        public void Insert(List<C3_DevicesGroup> items)
        {
            foreach (var item in items)
            {
                item.Id = 0;
                _db.DevicesGroup.Insert(item);
            }
        }
    }
}
