/*
 * Carries one activity log entry as read from the server. It holds the changed entity, who made
 * the change and when, the field's old and new values, and action type ids with their names.
 */
using System;

namespace WorkOrder.Models.ServerResponses
{
    public class ActivityLogModel
    {
        public string Id { get; set; }
        public string ActivityLogId { get; set; }

        public int EntityType { get; set; }
        public string EntityTypeName { get; set; }

        public string EntityId { get; set; }
        public string EntityValue { get; set; }

        public string CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedByRole { get; set; }
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// These fields are typed object, so their runtime type depends on the deserializer, and
        /// callers must check it before use.
        /// </summary>
        public object FieldEntityType { get; set; }

        public object FieldEntityTypeName { get; set; }

        public string FieldName { get; set; }

        public object OldId { get; set; }

        public string OldValue { get; set; }

        public object NewId { get; set; }

        public string NewValue { get; set; }

        public int ActionType { get; set; }

        public string ActionTypeName { get; set; }

        public DateTime CurrentDateTime { get; set; }
    }
}
