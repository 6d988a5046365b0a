namespace WorkOrder.iOS.Models
{
    public partial class DropdownModel
    {
        public DropdownModel()
        {
        }

        public DropdownModel(string id, string display)
        {
            Id = id;
            Name = display;
        }

        /// <summary>
        /// The text a picker shows for the item.
        /// </summary>
        public string Display => Name;

        public string Code
        {
            get => Id;
            set => Id = value;
        }
    }

    public partial class CategoryDropdownModel
    {
        public string Code
        {
            get => Id;
            set => Id = value;
        }

        /// <summary>
        /// The colour code the category is shown in.
        /// </summary>
        public string Color { get; set; }
    }
}
