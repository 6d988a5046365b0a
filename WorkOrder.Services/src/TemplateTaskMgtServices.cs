/*
 * Wraps TemplateTaskMgtRepository for task templates: the full list, a list filtered by task name,
 * lookup by ID, delete and save. Filtering happens in memory on the loaded list. Lookups give an
 * empty template instead of null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;

namespace WorkOrder.Services
{
    public class TemplateTaskMgtServices
    {
        private readonly TemplateTaskMgtRepository templateTaskMgtRepository;
        public TemplateTaskMgtServices(TemplateTaskMgtRepository _templateTaskMgtRepository)
        {
            templateTaskMgtRepository = _templateTaskMgtRepository;
        }
        public List<C3_TaskMgtTemplate> GetList()
        {
            return templateTaskMgtRepository.Select();
        }
        public List<C3_TaskMgtTemplate> GetList(TemplateTaskMgtSearchModel searchModel)
        {
            List<C3_TaskMgtTemplate> result = templateTaskMgtRepository.Select();
            if (result != null)
            {
                if (!string.IsNullOrEmpty(searchModel.TaskName))
                {
                    // This is a case-insensitive substring match. A null TaskName counts as empty,
                    // so unnamed templates never match a non-empty search.
                    result = (from it in result
                              where (it.TaskName ?? "").ToLower().Contains(searchModel.TaskName.ToLower())
                              select it).ToList();
                }
                return result;
            }
            // A null repository result gives an empty list.
            return new List<C3_TaskMgtTemplate>();
        }
        public C3_TaskMgtTemplate GetItem(int Id)
        {
            C3_TaskMgtTemplate item = templateTaskMgtRepository.GetItem(Id);
            if (item != null)
            {
                return item;
            }
            // A missing ID gives a new empty C3_TaskMgtTemplate rather than null.
            return new C3_TaskMgtTemplate();
        }
        public bool Delete(int Id)
        {
            return templateTaskMgtRepository.Delete(Id);
        }
        public bool OnSave(C3_TaskMgtTemplate obj)
        {
            return templateTaskMgtRepository.Save(obj);
        }
    }
}
