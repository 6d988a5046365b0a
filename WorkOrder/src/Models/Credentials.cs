/*
 * Holds a username and password pair as two plain settable strings.
 */
namespace WorkOrder.Models
{
    public class Credentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
