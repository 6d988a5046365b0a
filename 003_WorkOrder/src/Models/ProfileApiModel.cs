namespace WorkOrder.Models
{
    /// <summary>
    /// The signed-in user's profile. TimeZoneOffset looks like "+05:30".
    /// </summary>
    public class ProfileApiModel
    {
        public string TimeZoneOffset { get; set; }

        // The reset-password request of the iOS app.
        public string Key { get; set; }
        public string Secret { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public bool AddPassword { get; set; }
    }
}
