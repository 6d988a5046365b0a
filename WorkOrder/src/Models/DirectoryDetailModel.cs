/*
 * Holds one vendor's detail: contact fields, the facility and provider names, the insurance
 * policy, the ids of the facilities it is assigned to, its attachments and avatar URLs.
 * CreatedTimestamp and ExpirationDate stay strings, so any parsing or formatting is left to
 * whoever displays them.
 */
using System.Collections.Generic;

namespace WorkOrder.Models
{
    /// <summary>
    /// The detail of one vendor; dates arrive as text.
    /// </summary>
    public class DirectoryDetailModel
    {
        public int ClientId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string CreatedTimestamp { get; set; }
        public string FacilityName { get; set; }
        public string ProviderFirstName { get; set; }
        public string ProviderLastName { get; set; }
        public string InsurancePolicyName { get; set; }
        public string InsurancePolicyNumber { get; set; }
        public string ExpirationDate { get; set; }
        public int[] AssignedFacilityIds { get; set; }
        public List<DirectoryDetailAttachment> Attachments { get; set; }
        public string AvatarUrl { get; set; }
        public string AvatarThumbnailUrl { get; set; }
    }
}
