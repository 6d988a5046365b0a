using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.ViewControllers
{
    partial class ForgotPasswordViewController
    {
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton backButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIImageView emailAddressImage { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.FloatLabeledTextField emailAddressTextField { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel forgotPasswordLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel resetPasswordDescriptionLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel resetPasswordLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton submitButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIImageView successImage { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel verificationLinkSentLabel { get; set; }

        [Action("BackButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void BackButton_TouchUpInside(UIKit.UIButton sender);

        [Action("SubmitButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void SubmitButton_TouchUpInside(UIKit.UIButton sender);

        void ReleaseDesignerOutlets()
        {
            if (backButton != null)
            {
                backButton.Dispose();
                backButton = null;
            }

            if (emailAddressImage != null)
            {
                emailAddressImage.Dispose();
                emailAddressImage = null;
            }

            if (emailAddressTextField != null)
            {
                emailAddressTextField.Dispose();
                emailAddressTextField = null;
            }

            if (forgotPasswordLabel != null)
            {
                forgotPasswordLabel.Dispose();
                forgotPasswordLabel = null;
            }

            if (resetPasswordDescriptionLabel != null)
            {
                resetPasswordDescriptionLabel.Dispose();
                resetPasswordDescriptionLabel = null;
            }

            if (resetPasswordLabel != null)
            {
                resetPasswordLabel.Dispose();
                resetPasswordLabel = null;
            }

            if (submitButton != null)
            {
                submitButton.Dispose();
                submitButton = null;
            }

            if (successImage != null)
            {
                successImage.Dispose();
                successImage = null;
            }

            if (verificationLinkSentLabel != null)
            {
                verificationLinkSentLabel.Dispose();
                verificationLinkSentLabel = null;
            }
        }
    }
}
