using System;
using CoreGraphics;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS.Controls
{
    /// <summary>
    /// A text field with a label above it: the label shows the placeholder once text is typed,
    /// or the message of an error that Display shows.
    /// </summary>
    [Register("FloatLabeledTextField")]
    public partial class FloatLabeledTextField : UITextField
    {
        readonly UILabel floatingLabel;

        public UIColor LineColor { get; set; } = UIColor.LightGray;
        public UIColor HintColor { get; set; } = UIColor.Gray;
        public UIColor SelectedLineColor { get; set; } = Colors.BlueButtonColor;
        public UIColor SelectedPlaceholderColor { get; set; } = Colors.BlueButtonColor;

        /// <summary>
        /// The field that becomes first responder when Return is pressed here.
        /// </summary>
        public UITextField NextResponderField { get; set; }

        public FloatLabeledTextField(IntPtr handle) : base(handle)
        {
            floatingLabel = new UILabel(new CGRect(0, -20, 300, 18)) { Hidden = true };
            AddSubview(floatingLabel);
            ShouldReturn += field =>
            {
                NextResponderField?.BecomeFirstResponder();
                return true;
            };
            EditingChanged += (sender, e) => Display(Status.Normal, null);
        }

        public FloatLabeledTextField() : this(IntPtr.Zero)
        {
        }

        /// <summary>
        /// Shows the message above the field in the error colour, or, for Normal, the placeholder
        /// once the field has text.
        /// </summary>
        public void Display(Status status, string message)
        {
            if (status == Status.Error)
            {
                floatingLabel.Text = message;
                floatingLabel.TextColor = Colors.HighTextColor;
                floatingLabel.Hidden = false;
                return;
            }

            floatingLabel.Text = Placeholder;
            floatingLabel.TextColor = HintColor;
            floatingLabel.Hidden = string.IsNullOrEmpty(Text);
        }

        /// <summary>
        /// Runs the action when Return is pressed in this field.
        /// </summary>
        public void RunOnReturn(Action action)
        {
            ShouldReturn += field =>
            {
                field.ResignFirstResponder();
                action();
                return true;
            };
        }
    }
}
