/*
 * Lets the field pick from a list of DropdownModel items. Setting Items builds a fresh
 * UIPickerView whose model reads the field's list, and makes it the field's input view. Picking a
 * row stores the item's Id as SelectedValue, shows its Name, closes the picker and raises
 * OnDismissed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using WorkOrder.iOS.Models;

namespace WorkOrder.iOS.Controls
{
    /// <summary>
    /// A drop-down of named items (the sub-task pop-up's units): picking one shows its name and
    /// keeps its value.
    /// </summary>
    public partial class DropDownTextField
    {
        List<DropdownModel> items = new List<DropdownModel>();
        string selectedValue;

        public event EventHandler OnDismissed;

        UIColor borderColor;

        public UIColor BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                // A null colour leaves the layer with no border colour.
                Layer.BorderColor = value?.CGColor;
            }
        }

        public List<DropdownModel> Items
        {
            get => items;
            set
            {
                // Null becomes an empty list, so the picker shows no rows rather than failing.
                items = value ?? new List<DropdownModel>();
                PickerView = new UIPickerView { Model = new ItemsPickerModel(this) };
                InputView = PickerView;
            }
        }

        /// <summary>
        /// The value (id) of the item on show; setting it shows that item's name.
        /// </summary>
        public string SelectedValue
        {
            get => selectedValue;
            set
            {
                selectedValue = value;
                // A value that no item has, or one set before Items, leaves the text empty while
                // the value is still kept. Setting Items later does not refresh the text.
                Text = items.FirstOrDefault(item => item.Id == value)?.Name ?? string.Empty;
            }
        }

        public void Disable()
        {
            Enabled = false;
        }

        public void Enable()
        {
            Enabled = true;
        }

        class ItemsPickerModel : UIPickerViewModel
        {
            readonly DropDownTextField field;

            public ItemsPickerModel(DropDownTextField field)
            {
                this.field = field;
            }

            public override nint GetRowsInComponent(UIPickerView pickerView, nint component) => field.items.Count;

            public override string GetTitle(UIPickerView pickerView, nint row, nint component) => field.items[(int)row].Name;

            /// <summary>
            /// The value is set before OnDismissed so that handlers read the new pick; resigning
            /// first responder hides the picker.
            /// </summary>
            public override void Selected(UIPickerView pickerView, nint row, nint component)
            {
                field.SelectedValue = field.items[(int)row].Id;
                field.ResignFirstResponder();
                field.OnDismissed?.Invoke(field, EventArgs.Empty);
            }
        }
    }
}
