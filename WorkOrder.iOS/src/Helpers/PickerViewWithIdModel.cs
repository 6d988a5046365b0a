/*
 * Picker model that shows the selected DropdownModel's Name in the text field it was built with.
 */
using System;
using System.Collections.Generic;
using Foundation;
using WorkOrder.iOS.Models;
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    public class PickerViewWithIdModel : UIPickerViewModel
    {
        private readonly List<DropdownModel> dropdownItems;
        private readonly UITextField selectedLabel;
        public PickerViewWithIdModel(UITextField textLabel, List<DropdownModel> dropdownItems)
        {
            this.selectedLabel = textLabel;
            this.dropdownItems = dropdownItems;
        }

        public override void Selected(UIPickerView pickerView, nint row, nint component)
        {
            // Only Name is shown, and the item is looked up by its position in the list.
            selectedLabel.Text = dropdownItems[(int)row].Name;
        }
    }
}
