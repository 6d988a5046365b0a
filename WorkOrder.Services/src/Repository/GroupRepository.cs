using System.Collections.Generic;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Device groups in the "devicesgroup" collection; group "01" is the seeded default group.
    /// </summary>
    public class GroupRepository : LiteRepository<C3_DevicesGroup>
    {
        public GroupRepository(LiteDbContext db) : base(db.DevicesGroup, it => it.Id)
        {
        }

        public C3_DevicesGroup GetItem(int id)
        {
            return FindById(id);
        }

        public bool Delete()
        {
            return DeleteAll();
        }

        /// <summary>
        /// Seeds the default group "01" when it is missing.
        /// </summary>
        public void InitData()
        {
            if (!Collection.Exists(it => it.GroupID == "01"))
            {
                Collection.Insert(new C3_DevicesGroup { GroupID = "01", GroupName = "Supervisor" });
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
                Collection.Insert(item);
            }
        }
    }
}
