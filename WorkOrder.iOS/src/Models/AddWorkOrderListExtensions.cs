using WorkOrder.Models;

namespace WorkOrder.iOS
{
    /// <summary>
    /// The names the add and edit screens read the server's lists under.
    /// </summary>
    public static class AddWorkOrderListExtensions
    {
        extension(AddWorkOrderAssigneesList assignee)
        {
            public string UserId => assignee.Id;

            public string Name => ((assignee.FirstName ?? string.Empty) + " " + (assignee.LastName ?? string.Empty)).Trim();
        }

        extension(AddWorkOrderFacilitiesList facility)
        {
            public int FacilityId => facility.Id;

            public string FacilityName => facility.Name;
        }

        extension(AddWorkOrderCategoriesList category)
        {
            public int CategoryId => category.Id ?? 0;

            public string Text => category.Name;

            public string Category => category.Name;

            /// <summary>
            /// The colour code the category's icon is drawn in.
            /// </summary>
            public string Color => Constants.Name.GreyColor;
        }
    }
}
