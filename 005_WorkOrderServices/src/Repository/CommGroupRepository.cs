using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Devices in the "devicescommgroup" collection; device "0100" (group "01") is the seeded
    /// control device.
    /// </summary>
    public class CommGroupRepository
    {
        private readonly LiteDbContext _db;

        public CommGroupRepository(LiteDbContext db)
        {
            _db = db;
        }

        public List<C3_DevicesCommGroup> Select()
        {
            return _db.DevicesCommGroup.FindAll().ToList();
        }


        public bool Delete()
        {
            _db.DevicesCommGroup.DeleteAll();
            return true;
        }

        public bool Delete(int id)
        {
            return _db.DevicesCommGroup.Delete(id);
        }

        public bool BatchDelete(List<int> ids)
        {
            return _db.DevicesCommGroup.DeleteMany(it => ids.Contains(it.Id)) > 0;
        }

        public bool Save(C3_DevicesCommGroup obj)
        {
            if (obj.Id == 0)
            {
                _db.DevicesCommGroup.Insert(obj);
                return true;
            }
            return _db.DevicesCommGroup.Update(obj);
        }

        public int BatchSave(List<C3_DevicesCommGroup> items)
        {
            return items.Count(Save);
        }

        /// <summary>
        /// Seeds the control device "0100" when it is missing.
        /// </summary>
        public void InitData()
        {
            if (!_db.DevicesCommGroup.Exists(it => it.PTTID == "0100"))
            {
                _db.DevicesCommGroup.Insert(new C3_DevicesCommGroup
                {
                    GroupID = "01",
                    GroupName = "Supervisor",
                    EquipmentID = "00",
                    EquipmentName = "Supervisor",
                    PTTID = "0100",
                    IsCreateTask = true
                });
            }
        }
    }
}
