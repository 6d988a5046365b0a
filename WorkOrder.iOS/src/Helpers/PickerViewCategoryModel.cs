/*
 * Picker model that copies the chosen category's Description into a text field whenever the user
 * selects a row.
 */
using System;
using System.Collections.Generic;
using Foundation;
using WorkOrder.iOS.Models;
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    public class PickerViewCategoryModel : UIPickerViewModel
    {
        private readonly List<CategoryDropdownModel> dropdownItems;
        private readonly UITextField selectedLabel;
        public PickerViewCategoryModel(UITextField textLabel, List<CategoryDropdownModel> dropdownItems)
        {
            this.selectedLabel = textLabel;
            this.dropdownItems = dropdownItems;
        }

        public override void Selected(UIPickerView pickerView, nint row, nint component)
        {
            // The row indexes the list directly and the component is ignored, so rows must follow
            // list order.
            selectedLabel.Text = dropdownItems[(int)row].Description;
        }
    }
}
