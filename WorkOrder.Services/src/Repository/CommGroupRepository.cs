/*
 * Keeps the communication-group device records in LiteDB through LiteRepository, which supplies
 * listing, Save and the per-Id and clear-all deletes. This class adds batch save and batch delete,
 * and a seed of the control device.
 */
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
    public class CommGroupRepository : LiteRepository<C3_DevicesCommGroup>
    {
        public CommGroupRepository(LiteDbContext db) : base(db.DevicesCommGroup, it => it.Id)
        {
        }

        public bool Delete()
        {
            return DeleteAll();
        }

        public bool BatchDelete(List<int> ids)
        {
            // True when at least one record was removed; an empty list, or ids with no record,
            // gives false.
            return Collection.DeleteMany(it => ids.Contains(it.Id)) > 0;
        }

        public int BatchSave(List<C3_DevicesCommGroup> items)
        {
            // Runs Save on every item and counts the true results. With two new items (Id 0) and
            // one update whose Id is not stored, the result is 2.
            return items.Count(Save);
        }

        /// <summary>
        /// Seeds the control device "0100" when it is missing.
        /// </summary>
        public void InitData()
        {
            // The check goes by PTTID, so calling this again adds no second seed.
            if (!Collection.Exists(it => it.PTTID == "0100"))
            {
                Collection.Insert(new C3_DevicesCommGroup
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
