namespace WorkOrder.Models
{
    /// <summary>
    /// A user's profile. TimeZone is the time zone's standard name, TimeZoneOffset its offset, such
    /// as "+05:30".
    /// </summary>
    public class ProfileApiModel
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Role { get; set; }
        public string TimeZone { get; set; }
        public string TimeZoneOffset { get; set; }
    }
}
