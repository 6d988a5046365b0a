/*
 * Picker model that writes the selected string straight into the text field it was built with.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    public class PickerViewDefaultModel : UIPickerViewModel
    {
        private readonly List<string> dropdownItems;
        private readonly UITextField selectedLabel;
        public PickerViewDefaultModel(UITextField textLabel, List<string> dropdownItems)
        {
            this.selectedLabel = textLabel;
            this.dropdownItems = dropdownItems;
        }

        public override void Selected(UIPickerView pickerView, nint row, nint component)
        {
            // Choosing row 2 of "Open", "Closed", "Done" puts "Done" in the field; a row past the
            // list's end throws.
            selectedLabel.Text = dropdownItems[(int)row];
        }

    }
}
