namespace WorkOrder.Models
{
    /// <summary>
    /// The signed-in user's profile. TimeZoneOffset looks like "+05:30".
    /// </summary>
    public class ProfileApiModel
    {
        public string TimeZoneOffset { get; set; }
    }
}
