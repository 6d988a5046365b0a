/*
 * Wraps SystemLogRepository for log entries: listing, a single lookup that never returns null,
 * deletes, and Info, which writes a new entry stamped with the local current time.
 */
using System;
using System.Collections.Generic;
using WorkOrder.Model.Spec;

namespace WorkOrder.Services
{
    public class SystemLogServices
    {
        private readonly SystemLogRepository systemLogRepository;
        public SystemLogServices(SystemLogRepository _systemLogRepository)
        {
            systemLogRepository = _systemLogRepository;
        }
        public List<C3_SystemLog> GetList()
        {
            return systemLogRepository.Select();
        }
        public C3_SystemLog GetItem(int Id)
        {
            // A missing ID gives a new empty C3_SystemLog instead of null.
            C3_SystemLog item = systemLogRepository.GetItem(Id);
            if (item != null)
            {
                return item;
            }
            return new C3_SystemLog();
        }
        public bool Delete(int Id)
        {
            return systemLogRepository.Delete(Id);
        }
        public bool Delete()
        {
            return systemLogRepository.Delete();
        }
        public bool Info(string ItemType, string ItemDesciption)
        {
            // Each call builds a fresh entry, so identical calls produce separate rows. The method
            // returns the repository's save result.
            var item = new C3_SystemLog();
            item.ItemType = ItemType;
            item.ItemDesciption = ItemDesciption;
            item.UpdateTime = DateTime.Now;
            return systemLogRepository.Save(item);
        }
    }
}
