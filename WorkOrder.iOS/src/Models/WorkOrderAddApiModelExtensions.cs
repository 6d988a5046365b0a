/*
 * Lets the preview read a WorkOrderAddApiModel that is not sent yet under the names it reads a
 * stored work order by. Each extension member maps one of those names onto a field of the model, a
 * lookup table or a fixed value. A name typed as one string becomes a PersonName with only
 * FirstName set. Location, contact and creator read as null because a new work order has none.
 */
using System;
using System.Collections.Generic;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.Models;

namespace WorkOrder.iOS
{
    /// <summary>
    /// A person's name as the preview shows it.
    /// </summary>
    public class PersonName
    {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
    }

    public static class StringHelper
    {
        public static string GetFullName(string firstName, string middleName, string lastName)
        {
            // Joins with spaces, then collapses one double space: ("Ann", null, "Lee") gives "Ann
            // Lee", then "Ann Lee"; Trim drops any trailing space left by a missing last name.
            return string.Join(" ", new[] { firstName, middleName, lastName }).Replace("  ", " ").Trim();
        }
    }

    /// <summary>
    /// The names the preview reads a new work order under.
    /// </summary>
    public static class WorkOrderAddApiModelExtensions
    {
        extension(WorkOrderAddApiModel workOrder)
        {
            public string CategoryName => workOrder.WorkOrderCategoryName;

            public string CategoryImageFileName => workOrder.WorkOrderCategoryName;

            public string SuiteNumber => workOrder.UnitName;

            // The whole assignee name goes in FirstName, and an empty name gives null rather than
            // a blank person.
            public PersonName AssignedTo => string.IsNullOrEmpty(workOrder.AssignedToName) ? null : new PersonName { FirstName = workOrder.AssignedToName };

            public PersonName FollowUpRequestUser => string.IsNullOrEmpty(workOrder.FollowUpAssigneeName) ? null : new PersonName { FirstName = workOrder.FollowUpAssigneeName };

            public string FollowUpRequestedInstructions => workOrder.FollowUpInstruction;

            public IList<SendAddedPhoto> AttachedImages
            {
                // Reads and writes the model's own Photos, so setting it replaces the photos that
                // will be sent.
                get => workOrder.Photos;
                set => workOrder.Photos = value;
            }

            // Uses the number the form stored (the picked priority's position plus one) as the key
            // into PriorityList.
            public string PriorityDescription => AppConstants.PriorityList[workOrder.WorkOrderPriority];

            /// <summary>
            /// The schedule in words: "Weekly", "Monthly", or empty when the work order does not recur.
            /// </summary>
            public string RecurringRequirement => workOrder.IsRecurring && workOrder.WorkOrderRecurrence != null
                ? ((AppConstants.WorkorderRecurringFrequency)workOrder.WorkOrderRecurrence.Frequency).ToString()
                : string.Empty;

            /// <summary>
            /// A work order not yet sent is created now.
            /// </summary>
            public DateTime CreatedDate => DateTime.UtcNow;

            // A status below 1 is read as 1, so a status of 0 still names StatusList[1].
            public string TrackingStatus => "Status (" + AppConstants.StatusList[Math.Max(1, workOrder.WorkOrderStatus)] + ") New";

            public PersonName VSWorkOrderCreatedBy => null;

            public double? Latitude => null;

            public double? Longitude => null;

            public string Email => null;

            public string Phone => null;
        }
    }

    public static class CategoryImageExtensions
    {
        public static void LoadCategoryImage(this UIImageView imageView, string fileName, string categoryName)
        {
            // The category name is used only when fileName is null; the preview passes the
            // category name for both.
            imageView.Image = UIImage.FromBundle(fileName ?? categoryName);
        }
    }
}
