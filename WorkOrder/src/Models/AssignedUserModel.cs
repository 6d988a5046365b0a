namespace WorkOrder.Models
{
    /// <summary>
    /// A user assigned to a facility. The route that lists them is the one that fills
    /// AddWorkOrderAssigneesList, so it shares that shape (Id, FirstName, LastName, Email).
    /// </summary>
    public class AssignedUserModel : AddWorkOrderAssigneesList
    {
    }
}
