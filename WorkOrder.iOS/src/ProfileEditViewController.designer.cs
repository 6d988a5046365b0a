using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS
{
    partial class ProfileEditViewController
    {
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.FloatLabeledTextField ContactTextField { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel DateLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIImageView MyProfile { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.FloatLabeledTextField NameTextField { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel preferredTimezoneErrorLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton sendEmailNotificationCheckboxButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel sendEmailNotificationLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton sendInAppNotificationCheckboxButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel sendInAppNotificationLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.DropDownTextField timezoneTextField { get; set; }

        [Action("BackBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void BackBtn_TouchedUp(UIKit.UIButton sender);

        [Action("SaveBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void SaveBtn_TouchedUp(UIKit.UIButton sender);

        [Action("SendEmailNotificationButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void SendEmailNotificationButton_TouchUpInside(UIKit.UIButton sender);

        [Action("SendInAppNotificationButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void SendInAppNotificationButton_TouchUpInside(UIKit.UIButton sender);

        void ReleaseDesignerOutlets()
        {
            if (ContactTextField != null)
            {
                ContactTextField.Dispose();
                ContactTextField = null;
            }

            if (DateLabel != null)
            {
                DateLabel.Dispose();
                DateLabel = null;
            }

            if (MyProfile != null)
            {
                MyProfile.Dispose();
                MyProfile = null;
            }

            if (NameTextField != null)
            {
                NameTextField.Dispose();
                NameTextField = null;
            }

            if (preferredTimezoneErrorLabel != null)
            {
                preferredTimezoneErrorLabel.Dispose();
                preferredTimezoneErrorLabel = null;
            }

            if (sendEmailNotificationCheckboxButton != null)
            {
                sendEmailNotificationCheckboxButton.Dispose();
                sendEmailNotificationCheckboxButton = null;
            }

            if (sendEmailNotificationLabel != null)
            {
                sendEmailNotificationLabel.Dispose();
                sendEmailNotificationLabel = null;
            }

            if (sendInAppNotificationCheckboxButton != null)
            {
                sendInAppNotificationCheckboxButton.Dispose();
                sendInAppNotificationCheckboxButton = null;
            }

            if (sendInAppNotificationLabel != null)
            {
                sendInAppNotificationLabel.Dispose();
                sendInAppNotificationLabel = null;
            }

            if (timezoneTextField != null)
            {
                timezoneTextField.Dispose();
                timezoneTextField = null;
            }
        }
    }
}
