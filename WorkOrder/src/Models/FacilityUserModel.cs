namespace WorkOrder.Models
{
    /// <summary>
    /// The property manager of a facility; Id is compared with AssignedUserModel.Id.
    /// </summary>
    public class FacilityUserModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
