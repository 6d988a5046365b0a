/*
 * Wraps the repository for device group records: reads return whole lists that GetList filters in
 * memory, and writes go straight to the repository. Filters apply in sequence, so each given field
 * narrows the list further.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;

namespace WorkOrder.Services
{
    /// <summary>
    /// Device list (PTT ids with their group); the control device "0100" is seeded by InitData and
    /// again after a full delete.
    /// </summary>
    public class CommGroupServices
    {
        private readonly CommGroupRepository commGroupRepository;
        public CommGroupServices(CommGroupRepository _commGroupRepository)
        {
            commGroupRepository = _commGroupRepository;
        }
        public List<C3_DevicesCommGroup> GetList()
        {
            return commGroupRepository.Select();
        }
        public List<C3_DevicesCommGroup> GetList(DevicesCommGroupSearchModel searchModel)
        {
            List<C3_DevicesCommGroup> result = commGroupRepository.Select();
            if (!string.IsNullOrEmpty(searchModel.GroupID))
            {
                // The search value is left-padded to two digits, so "5" matches a stored "05"
                // exactly, while "123" stays as it is.
                result = result.Where(it => it.GroupID == searchModel.GroupID.PadLeft(2, '0')).ToList();
            }
            if (!string.IsNullOrEmpty(searchModel.GroupName))
            {
                // Case-insensitive substring match; a null stored name is read as empty.
                result = result.Where(it => (it.GroupName ?? "").ToLower().Contains(searchModel.GroupName.ToLower())).ToList();
            }
            if (!string.IsNullOrEmpty(searchModel.PTTID))
            {
                // Unlike the name filters, the PTT id match is case-sensitive.
                result = result.Where(it => (it.PTTID ?? "").Contains(searchModel.PTTID)).ToList();
            }
            if (!string.IsNullOrEmpty(searchModel.EquipmentName))
            {
                result = result.Where(it => (it.EquipmentName ?? "").ToLower().Contains(searchModel.EquipmentName.ToLower())).ToList();
            }
            return result;
        }
        public void InitData()
        {
            commGroupRepository.InitData();
        }
        public bool Delete()
        {
            // The result reflects only the clear step; InitData runs even if the clear fails, and
            // its outcome is not returned.
            bool result = commGroupRepository.Delete();
            InitData();
            return result;
        }
        public bool Delete(int Id)
        {
            return commGroupRepository.Delete(Id);
        }
        public bool BatchDelete(List<int> Id_Items)
        {
            // An empty list returns false without calling the repository; a null list throws.
            if (Id_Items.Count <= 0)
            {
                return false;
            }
            return commGroupRepository.BatchDelete(Id_Items);
        }
        public bool OnSave(C3_DevicesCommGroup obj)
        {
            return commGroupRepository.Save(obj);
        }
        public int OnBatchSave(List<C3_DevicesCommGroup> objItems)
        {
            return commGroupRepository.BatchSave(objItems);
        }
    }
}
