using Android.App;
using Android.OS;
using WorkOrder.Models;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A work order's detail (extra localWorkOrderId): its fields, sub-tasks and notes.
    /// Its screen comes with part 3 of the app; for now it holds what its callers name.
    /// </summary>
    [Activity(Label = "WorkOrderDescriptionActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WorkOrderDescriptionActivity : BaseActivity
    {
        public WorkOrderDetailModel WorkOrderDetail { get; set; }

        public void ChangeSubTaskState(int subTaskId)
        {
        }

        public void EditSubTask(int subTaskId)
        {
        }

        public void DeleteSubTask(int subTaskId)
        {
        }
    }
}
