/*
 * Gives the task-template collection the shared LiteRepository operations, plus lookup of one
 * template by id.
 */
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Task templates in the "templatetaskmgt" collection.
    /// </summary>
    public class TemplateTaskMgtRepository : LiteRepository<C3_TaskMgtTemplate>
    {
        public TemplateTaskMgtRepository(LiteDbContext db) : base(db.TaskMgtTemplate, it => it.Id)
        {
        }

        public C3_TaskMgtTemplate GetItem(int id)
        {
            // Null when no template has that id.
            return FindById(id);
        }
    }
}
