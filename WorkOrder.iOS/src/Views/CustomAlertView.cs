/*
 * Wraps a UIAlertController with a Cancel button and an OK button; each handler runs the answered
 * callback first and then the matching settable action. FormatWith is a shortcut for
 * string.Format.
 */
using System;
using UIKit;

namespace WorkOrder.iOS
{
    /// <summary>
    /// An alert over the text view being written (a note): its OK button runs OK_Action, which reads
    /// the text view; Cancel runs Cancel_Action.
    /// </summary>
    public class CustomAlertView
    {
        readonly string title;
        readonly string message;
        readonly string okTitle;
        readonly string cancelTitle;
        readonly UITextView textView;
        readonly Action answered;

        public Action OK_Action { get; set; }

        public Action Cancel_Action { get; set; }

        public CustomAlertView(string title, string message, string language, string okTitle, string cancelTitle, bool isSecure, UITextView textView, Action answered)
        {
            this.title = title;
            this.message = message;
            this.okTitle = okTitle;
            this.cancelTitle = cancelTitle;
            this.textView = textView;
            this.answered = answered;
        }

        public void Show()
        {
            var alert = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);
            // Both actions are null-checked, so a caller may set only one of OK_Action and
            // Cancel_Action, or neither.
            alert.AddAction(UIAlertAction.Create(cancelTitle, UIAlertActionStyle.Cancel, action =>
            {
                answered?.Invoke();
                Cancel_Action?.Invoke();
            }));
            alert.AddAction(UIAlertAction.Create(okTitle, UIAlertActionStyle.Default, action =>
            {
                answered?.Invoke();
                OK_Action?.Invoke();
            }));
            // Presented from whatever Helper.GetTopController returns, not from the caller.
            Helper.GetTopController().PresentViewController(alert, true, null);
        }
    }

    public static class FormatExtensions
    {
        public static string FormatWith(this string format, params object[] values)
        {
            // As with string.Format, a placeholder such as {1} given only one value throws
            // FormatException.
            return string.Format(format, values);
        }
    }
}
