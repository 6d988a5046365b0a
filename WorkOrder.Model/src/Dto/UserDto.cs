/*
 * Carrier for a user's id, name and email; all start null.
 */
namespace WorkOrder.Model.Dto
{
    public class UserDto
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
