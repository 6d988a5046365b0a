/*
 * A field keeps either a picker or a date picker as its input, and a choice made in either becomes
 * the field's text and raises a dismissed event. Setting PickerView records the field in a weak
 * table keyed by the picker. A picker model's row selection can then call PickerSelected with only
 * the picker and still reach its field. The date picker is wired directly when DatePickerView is
 * set. PickerView has to be set before PickerDataSource is assigned.
 */
using System;
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Controls
{
    /// <summary>
    /// The picker or date picker that the field opens, and the events raised when a choice is made in it.
    /// </summary>
    public partial class DropDownTextField
    {
        /// <summary>
        /// The table holds its picker keys weakly, so an entry does not keep a picker alive, and
        /// the field stays reachable only while its picker is.
        /// </summary>
        static readonly ConditionalWeakTable<UIPickerView, DropDownTextField> fieldsOfPickers = new ConditionalWeakTable<UIPickerView, DropDownTextField>();
        UIPickerView pickerView;
        UIDatePicker datePickerView;

        public event EventHandler OnTextFieldDismissed;
        public event EventHandler OnDatePickerDismissed;

        public string DisplayText
        {
            get => Text;
            set => Text = value;
        }

        public UITextField TextField => this;

        public NSTimeZone TimeZone { get; set; }

        public UIImage LeftViewImage { get; set; }

        public UIPickerView PickerView
        {
            get => pickerView;
            set
            {
                pickerView = value;
                if (value != null)
                {
                    // AddOrUpdate replaces any field already linked to this picker; a null value
                    // leaves the previous picker's entry in place.
                    fieldsOfPickers.AddOrUpdate(value, this);
                }
            }
        }

        public UIPickerViewModel PickerDataSource
        {
            get => pickerView?.Model;
            // The setter reads pickerView without a null check, so PickerView must already be set
            // here; the getter gives null when there is no picker.
            set => pickerView.Model = value;
        }

        public UIDatePicker DatePickerView
        {
            get => datePickerView;
            set
            {
                datePickerView = value;
                // As InputView, the date picker takes the keyboard's place when the field is
                // edited; the value must not be null, because the next line subscribes to it.
                InputView = value;
                value.ValueChanged += (sender, e) =>
                {
                    // This runs on every change of the wheels, not only when the picker closes, so
                    // the dismissed event fires each time.
                    Text = ((DateTime)value.Date).ToString(Constants.InProgressWorkOrdersFilterDateFormat);
                    OnDatePickerDismissed?.Invoke(this, EventArgs.Empty);
                };
            }
        }

        /// <summary>
        /// The row chosen in a field's picker becomes the field's text, and the picker is dismissed.
        /// </summary>
        public static void PickerSelected(UIPickerView picker, string item)
        {
            // A null picker, or one never given to a field, has no entry, and nothing happens.
            if (picker != null && fieldsOfPickers.TryGetValue(picker, out var field))
            {
                field.Text = item;
                field.OnTextFieldDismissed?.Invoke(field, EventArgs.Empty);
            }
        }
    }

    public partial class DefaultDropDownTextField
    {
        public event EventHandler Dismissed;

        public UITextField TextField => this;
    }

    public partial class FloatLabeledTextField
    {
        public UIFont LabelFont { get; set; }

        public UIColor BorderColor
        {
            get => LineColor;
            set => LineColor = value;
        }

        public UIColor SelectedTitleColor
        {
            get => SelectedPlaceholderColor;
            set => SelectedPlaceholderColor = value;
        }
    }
}
