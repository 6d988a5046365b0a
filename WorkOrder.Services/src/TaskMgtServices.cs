/*
 * Manages task records through TaskMgtRepository, loading the full list and then filtering and
 * paging it in memory. Progress changes find tasks by SerialNumber. OnDisposeData copies a new
 * progress value, OnDisposeData2 marks a task 已完成, and both OnDisposeData3 overloads switch every
 * task still 下发中 to 中断. One of those overloads also writes a SystemLogServices entry per task.
 * OnDisposeData2 and both OnDisposeData3 overloads always return true, so their result tells the
 * caller nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;

namespace WorkOrder.Services
{
    public class TaskMgtServices
    {
        private readonly TaskMgtRepository taskMgtRepository;
        private readonly SystemLogServices systemLog;
        public TaskMgtServices(TaskMgtRepository _taskMgtRepository, SystemLogServices _systemLog)
        {
            taskMgtRepository = _taskMgtRepository;
            systemLog = _systemLog;
        }
        public List<C3_TaskMgt> GetList()
        {
            return taskMgtRepository.Select();
        }
        public List<C3_TaskMgt> GetList(TaskMgtSearchModel searchModel)
        {
            List<C3_TaskMgt> result = taskMgtRepository.Select();
            if (result != null)
            {
                if (!string.IsNullOrEmpty(searchModel.TaskName))
                {
                    // This is a case-insensitive substring match on TaskName.
                    result = result.Where(it => it.TaskName.ToLower().Contains(searchModel.TaskName.ToLower())).ToList();
                }
                if (!string.IsNullOrEmpty(searchModel.TaskProjgressVal))
                {
                    // "0" selects tasks whose progress was never set, that is, whose TaskProjgress
                    // is null.
                    if (searchModel.TaskProjgressVal == "0")
                    {
                        result = result.Where(it => !it.TaskProjgress.HasValue).ToList();
                    }
                    else
                    {
                        // Any other value is parsed as a TaskProgressEnum member name or as its
                        // numeric value.
                        TaskProgressEnum selectedProgress = (TaskProgressEnum)Enum.Parse(typeof(TaskProgressEnum), searchModel.TaskProjgressVal);
                        result = result.Where(it => it.TaskProjgress == selectedProgress).ToList();
                    }
                }
                DateTime? startTime = searchModel.StartTime;
                if (startTime.HasValue)
                {
                    // A default(DateTime) value is treated the same as no value.
                    if (startTime != default(DateTime))
                    {
                        // Subtracting the seconds component rounds down to the whole minute while
                        // keeping milliseconds, so 10:15:42 becomes 10:15:00. Tasks starting at or
                        // after that instant are kept.
                        DateTime tempStartTime = startTime.Value.AddSeconds(-startTime.Value.Second);
                        result = result.Where(it => it.StartTime >= tempStartTime).ToList();
                    }
                }
                DateTime? endTime = searchModel.EndTime;
                if (endTime.HasValue)
                {
                    if (endTime != default(DateTime))
                    {
                        // The end bound is rounded down the same way, so with an end of 10:15:42 a
                        // task ending at 10:15:30 is excluded.
                        DateTime tempEndTime = endTime.Value.AddSeconds(-endTime.Value.Second);
                        result = result.Where(it => it.EndTime <= tempEndTime).ToList();
                    }
                }
                return result;
            }
            return new List<C3_TaskMgt>();
        }
        /// <summary>
        /// Same filters as the overload above, except that "0" goes to Enum.Parse rather than
        /// selecting tasks with no progress; skip and take then page the filtered list.
        /// </summary>
        public List<C3_TaskMgt> GetList(TaskMgtSearchModel searchModel, int skip, int take)
        {
            List<C3_TaskMgt> result = taskMgtRepository.Select();
            if (result != null)
            {
                if (!string.IsNullOrEmpty(searchModel.TaskName))
                {
                    result = result.Where(it => it.TaskName.ToLower().Contains(searchModel.TaskName.ToLower())).ToList();
                }
                if (!string.IsNullOrEmpty(searchModel.TaskProjgressVal))
                {
                    TaskProgressEnum selectedProgress = (TaskProgressEnum)Enum.Parse(typeof(TaskProgressEnum), searchModel.TaskProjgressVal);
                    result = result.Where(it => it.TaskProjgress == selectedProgress).ToList();
                }
                DateTime? startTime = searchModel.StartTime;
                if (startTime.HasValue)
                {
                    if (startTime != default(DateTime))
                    {
                        DateTime tempStartTime = startTime.Value.AddSeconds(-startTime.Value.Second);
                        result = result.Where(it => it.StartTime >= tempStartTime).ToList();
                    }
                }
                DateTime? endTime = searchModel.EndTime;
                if (endTime.HasValue)
                {
                    if (endTime != default(DateTime))
                    {
                        DateTime tempEndTime = endTime.Value.AddSeconds(-endTime.Value.Second);
                        result = result.Where(it => it.EndTime <= tempEndTime).ToList();
                    }
                }
                // Paging comes after all filters. For example, skip 20 and take 10 gives filtered
                // items 21 to 30, and a skip past the end gives an empty list.
                return result.Skip(skip).Take(take).ToList();
            }
            return new List<C3_TaskMgt>();
        }
        public C3_TaskMgt GetItem(int Id)
        {
            C3_TaskMgt item = taskMgtRepository.GetItem(Id);
            if (item != null)
            {
                return item;
            }
            // A missing ID gives a new empty C3_TaskMgt, not null.
            return new C3_TaskMgt();
        }
        public C3_TaskMgt GetItemFromTaskNo(string SerialNumber)
        {
            // Loads every task and takes the first with this serial number; no match gives null,
            // which the callers take as "no such task".
            return GetList()?.Where(it => it.SerialNumber == SerialNumber)?.FirstOrDefault();
        }
        public bool Delete()
        {
            return taskMgtRepository.Delete();
        }
        public bool Delete(int Id)
        {
            return taskMgtRepository.Delete(Id);
        }
        public bool BatchDelete(List<int> Id_Items)
        {
            // An empty list returns false without calling the repository.
            if (Id_Items.Count <= 0)
            {
                return false;
            }
            return taskMgtRepository.BatchDelete(Id_Items);
        }
        public bool OnSave(C3_TaskMgt obj)
        {
            return taskMgtRepository.Save(obj);
        }

        //批量保存
        public int OnBatchSave(List<C3_TaskMgt> objItems)
        {
            return taskMgtRepository.BatchSave(objItems);
        }

        //根据【任务编号】修改【执行进展】，未变化时返回false
        public bool OnDisposeData(C3_TaskMgt obj)
        {
            // The stored task is found by SerialNumber among all tasks, and only its progress is
            // copied from obj.
            if (obj != null && !string.IsNullOrEmpty(obj.SerialNumber) && taskMgtRepository.Select().Where
                (it => it.SerialNumber == obj.SerialNumber)?.FirstOrDefault() is C3_TaskMgt taskEntity)
            {
                if (taskEntity.TaskProjgress != obj.TaskProjgress)
                {
                    taskEntity.TaskProjgress = obj.TaskProjgress;
                    taskMgtRepository.Updata(taskEntity);
                }
                else
                {
                    // This returns false only when the stored progress already equals obj's. A
                    // null obj, an empty serial number or an unknown task still returns true.
                    return false;
                }
            }
            return true;
        }

        //根据【任务编号】修改【执行进展】设置为：已完成
        public bool OnDisposeData2(C3_TaskMgt obj)
        {
            if (obj != null && !string.IsNullOrEmpty(obj.SerialNumber) && taskMgtRepository.Select().Where
                (it => it.SerialNumber == obj.SerialNumber)?.FirstOrDefault() is C3_TaskMgt taskEntity)
            {
                taskEntity.TaskProjgress = TaskProgressEnum.已完成;
                taskMgtRepository.Updata(taskEntity);
            }
            // Returns true whether or not a matching task was found.
            return true;
        }

        //把【执行进展】为下发中的任务设置为：中断
        public bool OnDisposeData3()
        {
            try
            {
                // ToList takes a snapshot of the matching tasks before any of them is updated.
                foreach (var taskEntity in taskMgtRepository.Select().Where(it => it.TaskProjgress == TaskProgressEnum.下发中)?.ToList())
                {
                   
                    taskEntity.TaskProjgress = TaskProgressEnum.中断;
                    taskMgtRepository.Updata(taskEntity);
                }
            }
            catch (Exception ex)
            {
            }
            // Returns true even when an exception stopped the loop, and the updates made before it
            // are kept.
            return true;
        }

        //把【执行进展】为下发中的任务设置为：中断，并逐条记录系统日志
        public bool OnDisposeData3(string sysLogTitle,string sysLogDescription)
        {
            try
            {
                foreach (var taskEntity in taskMgtRepository.Select().Where(it => it.TaskProjgress == TaskProgressEnum.下发中)?.ToList())
                {
                    taskEntity.TaskProjgress = TaskProgressEnum.中断;
                    taskMgtRepository.Updata(taskEntity);
                    // The description works as a template: the literal texts task.TaskName,
                    // task.ExecEquipmentName and task.PTTID are replaced with this task's values.
                    // For example, "task.TaskName stopped" becomes "Pump check stopped".
                    var description = sysLogDescription.Replace("task.TaskName", taskEntity.TaskName);
                    description = description.Replace("task.ExecEquipmentName", taskEntity.ExecEquipmentName);
                    description = description.Replace("task.PTTID", taskEntity.PTTID);
                    // One log entry is written per interrupted task, right after its update. A
                    // failure mid-loop leaves earlier tasks both updated and logged.
                    systemLog.Info(sysLogTitle, description);
                }
            }
            catch (Exception ex)
            {
            }
            return true;
        }
    }
}
