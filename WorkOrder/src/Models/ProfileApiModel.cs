namespace WorkOrder.Models
{
    /// <summary>
    /// A user's profile. TimeZone is the time zone's standard name, TimeZoneOffset its offset, such
    /// as "+05:30".
    /// </summary>
    public class ProfileApiModel
    {
        public string Role { get; set; }
        public string TimeZoneOffset { get; set; }
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// The standard name of the user's time zone, as the time-zone list gives it.
        /// </summary>
        public string TimeZone { get; set; }
        public string ProfileImage { get; set; }
        public bool SendEmailNotification { get; set; }
        public bool SendInAppNotification { get; set; }

        // The reset-password request of the iOS app.
        public string Key { get; set; }
        public string Secret { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public bool AddPassword { get; set; }
    }
}
