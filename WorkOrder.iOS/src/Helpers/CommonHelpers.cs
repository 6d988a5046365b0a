using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using MessageUI;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Models;
using WorkOrder.Models;
using WorkOrder.Services;

namespace WorkOrder.iOS
{
    /// <summary>
    /// The directory's filter as the list sends it; the vendor type 0 asks for every type.
    /// </summary>
    public static class FilterModel
    {
        public const int DefaultVendorTypeId = 0;

        public static DirectoryFilterModel DirectoryFilterModel { get; set; } = new DirectoryFilterModel();
    }

    public static class CommonMethods
    {
        /// <summary>
        /// A length of the 414 x 736 design scaled to this screen.
        /// </summary>
        public static nfloat GetConvertedLeft(nfloat left) => left * UIScreen.MainScreen.Bounds.Width / 414;

        public static nfloat GetConvertedTop(nfloat top) => top * UIScreen.MainScreen.Bounds.Height / 736;

        public static void ShowLoading() => ActivityIndicator.ShowHud(string.Empty);

        public static void HideLoading() => ActivityIndicator.HideHud();

        /// <summary>
        /// The app's mail screen for one e-mail to the address, sent through the server.
        /// </summary>
        public static UIViewController MailController(string emailAddress)
        {
            var controller = (SendEmailViewController)UIStoryboard.FromName("Main", null).InstantiateViewController("SendEmailViewController");
            controller.ReceiverEmail = emailAddress;
            return controller;
        }

        public static UIAlertController InternetNotAvailableAlertController()
        {
            var alert = UIAlertController.Create(string.Empty, I18N.NoInternetError, UIAlertControllerStyle.Alert);
            alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
            return alert;
        }
    }

    public static class InvokeWithTimer
    {
        /// <summary>
        /// Runs the action on the calling (UI) thread after the delay in seconds.
        /// </summary>
        public static async void Invoke(Action action, double seconds)
        {
            await Task.Delay(TimeSpan.FromSeconds(seconds));
            action();
        }
    }

    /// <summary>
    /// Stand-in for the crash reporter the screens log to: it writes the report on the console.
    /// </summary>
    public static class SetRavenLogging
    {
        public static void SetRavenClientExtraData(string title, string method, Exception exception = null)
        {
            Console.Error.WriteLine(title + method + " " + exception);
        }
    }

    public static class PhoneExtensions
    {
        /// <summary>
        /// The digits of a phone number, with a leading + kept.
        /// </summary>
        public static string SanitizeNumber(this string number)
        {
            var text = (number ?? string.Empty).Trim();
            var digits = new string(text.Where(char.IsDigit).ToArray());
            return text.StartsWith("+") ? "+" + digits : digits;
        }

        /// <summary>
        /// Hands the number to the phone's dialer.
        /// </summary>
        public static void CallNumber(this string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                UIApplication.SharedApplication.OpenUrl(new NSUrl("tel:" + number));
            }
        }

        public static void ToErrorToast(this string message)
        {
            ActivityIndicator.ShowErrorWithStatus(message);
        }
    }

    public static class KeyboardAndViewExtensions
    {
        /// <summary>
        /// Shows the view in front of its siblings.
        /// </summary>
        public static void See(this UIView view)
        {
            view.Hidden = false;
            view.Superview?.BringSubviewToFront(view);
        }

        /// <summary>
        /// The return key closes the keyboard.
        /// </summary>
        public static void EnableDoneOnKeyBoard(this UITextField field)
        {
            field.ReturnKeyType = UIReturnKeyType.Done;
            field.ShouldReturn = textField => textField.ResignFirstResponder();
        }
    }

    public static class GeneralUtility
    {
        /// <summary>
        /// Hands the address to the phone's mail app.
        /// </summary>
        public static void ComposeMailPresentingViewController(MFMailComposeViewController mailController, UIViewController presentingViewController, string emailAddress)
        {
            if (!string.IsNullOrWhiteSpace(emailAddress))
            {
                UIApplication.SharedApplication.OpenUrl(new NSUrl("mailto:" + emailAddress.Trim()));
            }
        }
    }

    public static class DateHelper
    {
        /// <summary>
        /// A date the server sends as text, shown as the app shows dates; text that is no date stays as it is.
        /// </summary>
        public static string ConvertDateString(string date)
        {
            return DateTime.TryParse(date, out var parsed) ? parsed.GetDate() : date;
        }
    }

    public static class GeneralMessages
    {
        public const string Company = "Company";
    }

    public static class OnlineOfflineHelper
    {
        /// <summary>
        /// The vendor detail shown, kept while its notes are open.
        /// </summary>
        public static List<DirectoryDetailModel> CurrentDirectoryDetailsList { get; set; }
    }

    public static class ApplicationConstants
    {
        public const float AttachmentAddViewsMultipleHeight = 100;
    }

    public static class WatermarkHelper
    {
        /// <summary>
        /// Shows an attachment: the phone opens its URL.
        /// </summary>
        public static void DisplayPreviewAttachment(UIViewController controller, string url, string thumbnailUrl)
        {
            UIApplication.SharedApplication.OpenUrl(new NSUrl(url));
        }
    }

    /// <summary>
    /// One attachment's thumbnail in a strip.
    /// </summary>
    public class AttachmentView : UIView
    {
        public AttachmentView(int totalAttachmentCount, UIColor backgroundColor) : base(new CGRect(0, 0, 100, 100))
        {
            BackgroundColor = backgroundColor;
            AttachmentImageView = new UIImageView(Bounds);
            AddSubview(AttachmentImageView);
        }

        public UIImageView AttachmentImageView { get; }

        public event EventHandler<string> TouchUpInside;
    }

    /// <summary>
    /// How a call to the server failed, as the directory detail tells its user.
    /// </summary>
    public enum RestResultErrorTypes
    {
        None,
        NoInternet,
        TimeOutResult,
        APIError
    }

    public static class ServiceErrorExtensions
    {
        extension(IRestResult result)
        {
            /// <summary>
            /// No answer: NoInternet when the phone is offline, else TimeOutResult; an error answer is APIError.
            /// </summary>
            public RestResultErrorTypes ServiceError => result.ErrorType == RestErrorTypes.None
                ? RestResultErrorTypes.None
                : result.ErrorType == RestErrorTypes.APIError
                    ? RestResultErrorTypes.APIError
                    : (Reachability.IsInternetConnectionAvailable() ? RestResultErrorTypes.TimeOutResult : RestResultErrorTypes.NoInternet);
        }
    }

    public static class CommonHelper
    {
        /// <summary>
        /// A colour written as "#RRGGBB".
        /// </summary>
        public static UIColor GetUIColorFromHexString(string hex)
        {
            var value = Convert.ToInt32(hex.TrimStart('#'), 16);
            return UIColor.FromRGB((value >> 16) & 0xFF, (value >> 8) & 0xFF, value & 0xFF);
        }
    }

    public static class AppColors
    {
        public static readonly UIColor NavigationBar = UIColor.FromRGB(0, 174, 239);
        public static readonly UIColor Secondary = UIColor.White;
    }

    /// <summary>
    /// A value handed to a picker model.
    /// </summary>
    public class TypedValueModel<T>
    {
        public TypedValueModel(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    /// <summary>
    /// A picker of named items: picking a row chooses it and closes the picker (DismissClicked).
    /// </summary>
    public class DropdownPickerViewModel : UIPickerViewModel
    {
        public DropdownPickerViewModel(TypedValueModel<List<DropdownModel>> items, DropdownModel selectedItem)
        {
            Items = items.Value;
            SelectedItem = selectedItem;
        }

        public List<DropdownModel> Items { get; }

        public DropdownModel SelectedItem { get; set; }

        public event EventHandler DismissClicked;

        public override nint GetRowsInComponent(UIPickerView pickerView, nint component) => Items.Count;

        public override string GetTitle(UIPickerView pickerView, nint row, nint component) => Items[(int)row].Name;

        public override void Selected(UIPickerView pickerView, nint row, nint component)
        {
            SelectedItem = Items[(int)row];
            DismissClicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class PickerModelExtensions
    {
        public static object GetItem(this UIPickerViewModel model, UIPickerView pickerView, nint row)
        {
            return (model as DropdownPickerViewModel)?.Items[(int)row];
        }
    }
}
