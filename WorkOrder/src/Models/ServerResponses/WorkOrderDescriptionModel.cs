/*
 * Describes a work order with its unit, facility and company names, its status and priority as
 * ints, its assignees, photos and notes. Photo and Note are small records used for its lists. The
 * property names are lower case as declared.
 */
using System;
using System.Collections.Generic;

namespace WorkOrder.Models.ServerResponses
{
    public class WorkOrderDescriptionModel
    {
        public int id { get; set; }
        public string unitName { get; set; }
        public string facilityName { get; set; }
        public string companyName { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string createdBy { get; set; }
        public DateTime createdOn { get; set; }
        public int workOrderStatus { get; set; }
        public int workOrderPriority { get; set; }
        public List<string> assignees { get; set; }
        public List<Photo> photos { get; set; }
        public List<Note> notes { get; set; }
    }

    public class Photo
    {
        /// <summary>
        /// Keeps both the stored file name and the original file name, together with the file's
        /// URL.
        /// </summary>
        public int id { get; set; }
        public string fileName { get; set; }
        public string originalFileName { get; set; }
        public string fileUrl { get; set; }
    }

    public class Note
    {
        public int id { get; set; }
        public string note { get; set; }
    }
}
