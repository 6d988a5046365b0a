/*
 * Holds a user's name, email, phone, creation time and a following flag as read from the server.
 */
using System;

namespace WorkOrder.Models.ServerResponses
{
    public class CreatedByUserModel
    {
        public DateTime CreatedOn { get; set; }
        public string Email { get; set; }
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsFollowing { get; set; }
        public string Phone { get; set; }
    }
}
