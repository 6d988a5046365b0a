using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using WorkOrder.iOS.Controls;
using WorkOrder.iOS.Models;

namespace WorkOrder.iOS
{
    /// <summary>
    /// A picker of texts: the chosen row becomes the text of the field the picker belongs to.
    /// </summary>
    public class DropDownPickerViewModel : UIPickerViewModel
    {
        public DropDownPickerViewModel(List<string> items)
        {
            Items = items;
        }

        public DropDownPickerViewModel(List<DropdownModel> items) : this(items.Select(x => x.Name).ToList())
        {
        }

        public List<string> Items { get; }

        public string SelectedItem { get; set; }

        public event EventHandler<PickerChangedEventArgs> PickerChanged;

        public override nint GetRowsInComponent(UIPickerView pickerView, nint component) => Items.Count;

        public override string GetTitle(UIPickerView pickerView, nint row, nint component) => Items[(int)row];

        public override void Selected(UIPickerView pickerView, nint row, nint component)
        {
            SelectedItem = Items[(int)row];
            PickerChanged?.Invoke(this, new PickerChangedEventArgs { SelectedValue = SelectedItem, SelectedIndex = (int)row });
            DropDownTextField.PickerSelected(pickerView, SelectedItem);
        }
    }

    public class PickerChangedEventArgs : EventArgs
    {
        public object SelectedValue { get; set; }
        public int SelectedIndex { get; set; }
    }

    /// <summary>
    /// A picker of named items, such as facilities: it shows and picks their names.
    /// </summary>
    public class FacilitiesPickerViewDataModel : DropDownPickerViewModel
    {
        public FacilitiesPickerViewDataModel(List<DropdownModel> items) : base(items)
        {
        }
    }

    public class SetAsRecurringPickerViewModel : DropDownPickerViewModel
    {
        public SetAsRecurringPickerViewModel(List<string> items) : base(items)
        {
        }
    }

    /// <summary>
    /// The months a monthly recurrence can start in, as the recurrence view offers them.
    /// </summary>
    public class MonthlyRepeatEveryMonthOnPickerModel : DropDownPickerViewModel
    {
        public MonthlyRepeatEveryMonthOnPickerModel(UIView owner, List<string> monthsList) : base(monthsList)
        {
        }

        public List<string> MonthsList => Items;
    }
}
