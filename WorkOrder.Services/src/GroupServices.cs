/*
 * Serves device groups from GroupRepository. GetList can filter groups by ID and name, GetItem
 * looks up one group, and saves and deletes go straight to the repository.
 * DisposeGroupSelectedIndex rewrites the whole group table from a supplied list. UpdateDeviceMsg
 * copies each group's current name onto the matching device records held by CommGroupServices, so
 * running it after group changes keeps the two in step. Deleting every group is always followed by
 * InitData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WorkOrder.Model.Spec;

namespace WorkOrder.Services
{
    public class GroupServices
    {
        private readonly GroupRepository groupRepository;
        private readonly CommGroupServices commGroupServices;
        public GroupServices(GroupRepository _groupRepository, CommGroupServices _commGroupServices)
        {
            groupRepository = _groupRepository;
            commGroupServices = _commGroupServices;
        }
        public List<C3_DevicesGroup> GetList()
        {
            return groupRepository.Select();
        }
        /// <summary>
        /// Loads every group and filters in memory. A null repository result gives an empty list
        /// rather than null.
        /// </summary>
        public List<C3_DevicesGroup> GetList(DevicesCommGroupSearchModel searchModel)
        {
            List<C3_DevicesGroup> result = groupRepository.Select();
            if (result != null)
            {
                if (!string.IsNullOrEmpty(searchModel.GroupID))
                {
                    // IDs compare as integers, so a search of "1" matches a stored "01". A null
                    // stored GroupID counts as 0, and both sides must be numeric strings for
                    // int.Parse.
                    result = result.Where(it => int.Parse(it.GroupID ?? "0") == int.Parse(searchModel.GroupID)).ToList();
                }
                if (!string.IsNullOrEmpty(searchModel.GroupName))
                {
                    // This is a case-insensitive substring match on the name. A null GroupName is
                    // treated as empty, so groups without a name never match a non-empty search.
                    result = (from it in result
                              where (it.GroupName ?? "").ToLower().Contains(searchModel.GroupName.ToLower())
                              select it).ToList();
                }
                return result;
            }
            return new List<C3_DevicesGroup>();
        }
        public C3_DevicesGroup GetItem(int Id)
        {
            // A missing ID gives a new empty C3_DevicesGroup rather than null, so callers must
            // inspect its fields to detect a miss.
            C3_DevicesGroup item = groupRepository.GetItem(Id);
            if (item != null)
            {
                return item;
            }
            return new C3_DevicesGroup();
        }
        public bool Delete()
        {
            // InitData runs after the repository delete whatever that delete returned, and the
            // delete's result is what comes back.
            bool result = groupRepository.Delete();
            InitData();
            return result;
        }
        public void InitData()
        {
            groupRepository.InitData();
        }
        public bool Delete(int Id)
        {
            return groupRepository.Delete(Id);
        }
        public bool OnSave(C3_DevicesGroup obj)
        {
            return groupRepository.Save(obj);
        }

        public bool DisposeGroupSelectedIndex(List<C3_DevicesGroup> dataList)
        {
            try
            {
                if (dataList != null && dataList.Count > 0)
                {
                    // Entries with GroupID "01" are left out. The table is then cleared, InitData
                    // runs, and the remaining entries are inserted, in that order.
                    var tempDataList = dataList.Where(it => it.GroupID != "01").ToList();
                    groupRepository.Delete();
                    groupRepository.InitData();
                    groupRepository.Insert(tempDataList);
                    return true;
                }
                else
                {
                    // A null or empty list clears the table through Delete, which also runs
                    // InitData.
                    return Delete();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged and reported as false, and steps
                // already done stay done.
                Utils.LogsUtil.Error("数据库【组有效位IndexID修改错误】：" + ex.Message);
                return false;
            }
            
        }

        //修改后同步更改设备里关联的GroupName
        public void UpdateDeviceMsg()
        {
            try
            {
                var groupList = groupRepository.Select();
                var deviceList = commGroupServices.GetList();

                foreach (var item in groupList)
                {
                    // Matching here is plain string equality on GroupID, unlike the numeric match
                    // in GetList, so "1" and "01" count as different groups.
                    foreach (var it in deviceList.Where(it => it.GroupID == item.GroupID))
                    {
                        it.GroupName = item.GroupName;
                        commGroupServices.OnSave(it);
                        // Each save is followed by a blocking 100 ms wait, so ten matching devices
                        // take at least a second. An exception anywhere ends the loop silently and
                        // keeps the saves already made.
                        Task.Delay(100).Wait();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
