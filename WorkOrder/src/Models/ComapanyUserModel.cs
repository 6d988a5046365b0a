namespace WorkOrder.Models
{
    /// <summary>
    /// The account owner of a company.
    /// </summary>
    public class ComapanyUserModel
    {
        public int CompanyId { get; set; }
        public int FacilityId { get; set; }
        public string UserId { get; set; }
        public bool IsTechnician { get; set; }
    }
}
