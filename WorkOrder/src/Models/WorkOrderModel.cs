/*
 * Items for the pick lists used when adding a work order (facilities, units, categories and
 * assignees), plus photo records. JsonProperty attributes map the camelCase JSON names onto these
 * properties.
 */
using System;
using Newtonsoft.Json;
using WorkOrder.Constants;

namespace WorkOrder.Models
{
    public class AddWorkOrderFacilitiesList
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Id is int? here, so a unit entry may carry a null id, unlike facilities.
    /// </summary>
    public class AddWorkOrderUnitsList
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// IsChecked, Type, DueDateDuration, WorkOrderPriority and IsUnrentable carry no JsonProperty
    /// name, unlike id and name.
    /// </summary>
    public class AddWorkOrderCategoriesList
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public bool IsChecked { get; set; }

        public AppConstants.CategoryType Type { get; set; }
        
        public int? DueDateDuration { get; set; }

        public int? WorkOrderPriority { get; set; }

        public bool IsUnrentable { get; set; }
    }

    public class AddWorkOrderAssigneesList
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }

    public class AddPhoto
    {
        [JsonProperty("id")]
        public int ID { get; set; }

        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("fileUrl")]
        public string FileURL { get; set; }
    }

    /// <summary>
    /// Photo reference sent with a new work order through WorkOrderAddApiModel.Photos. Unlike
    /// AddPhoto, it has no JsonProperty names.
    /// </summary>
    public class SendAddedPhoto
    {
        public int Id { get; set; }

        public string FileName { get; set; }

        public string OriginalFileName { get; set; }
    }
}
