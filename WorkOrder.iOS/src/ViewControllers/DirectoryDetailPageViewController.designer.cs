using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.ViewControllers
{
	[Register ("DirectoryDetailPageViewController")]
	partial class DirectoryDetailPageViewController
	{
		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField AccountNumberTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIScrollView attachmentScrollView { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint attachmentScrollViewHeightConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIStackView attachmentsStackView { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton BackButton { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel DateLabel { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint EmailFieldTopConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView EmailIcon { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField EmailTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint EmailTextFieldHeightConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView expirationDateIcon { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField expirationDateTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint expirationDateTextfieldHeightConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint expirationDateTopConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView facilityAssociatedIcon { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UITextView facilityAssociatedTextView { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint facilityTextFieldHeightConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel insurancePolicyNameHeaderLabel { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView insurancePolicyNameIcon { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UITextView insurancePolicyNameTextView { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint insurancePolicyNameTextViewHeightConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint insurancePolicyNameTopConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView insurancePolicyNumberIcon { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel insurancePolicyNumberLabel { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UITextView insurancePolicyNumberTextView { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint insurancePolicyNumberTextViewHeightConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint insurancePolicyNumberTopConstraint { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField LocationTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.CardView MyCardView { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView MyProfileImage { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField NameTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton NotesButton { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField PhoneNumberTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.ToolBar Toolbar { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField TypeTextField { get; set; }

		[Action ("BackButton_TouchUpInside:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void BackButton_TouchUpInside (UIKit.UIButton sender);

		[Action ("NotesButton_TouchUpInside:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void NotesButton_TouchUpInside (UIKit.UIButton sender);

		void ReleaseDesignerOutlets ()
		{
			if (AccountNumberTextField != null) {
				AccountNumberTextField.Dispose ();
				AccountNumberTextField = null;
			}

			if (attachmentScrollView != null) {
				attachmentScrollView.Dispose ();
				attachmentScrollView = null;
			}

			if (attachmentScrollViewHeightConstraint != null) {
				attachmentScrollViewHeightConstraint.Dispose ();
				attachmentScrollViewHeightConstraint = null;
			}

			if (attachmentsStackView != null) {
				attachmentsStackView.Dispose ();
				attachmentsStackView = null;
			}

			if (BackButton != null) {
				BackButton.Dispose ();
				BackButton = null;
			}

			if (DateLabel != null) {
				DateLabel.Dispose ();
				DateLabel = null;
			}

			if (EmailFieldTopConstraint != null) {
				EmailFieldTopConstraint.Dispose ();
				EmailFieldTopConstraint = null;
			}

			if (EmailIcon != null) {
				EmailIcon.Dispose ();
				EmailIcon = null;
			}

			if (EmailTextField != null) {
				EmailTextField.Dispose ();
				EmailTextField = null;
			}

			if (EmailTextFieldHeightConstraint != null) {
				EmailTextFieldHeightConstraint.Dispose ();
				EmailTextFieldHeightConstraint = null;
			}

			if (expirationDateIcon != null) {
				expirationDateIcon.Dispose ();
				expirationDateIcon = null;
			}

			if (expirationDateTextField != null) {
				expirationDateTextField.Dispose ();
				expirationDateTextField = null;
			}

			if (expirationDateTextfieldHeightConstraint != null) {
				expirationDateTextfieldHeightConstraint.Dispose ();
				expirationDateTextfieldHeightConstraint = null;
			}

			if (expirationDateTopConstraint != null) {
				expirationDateTopConstraint.Dispose ();
				expirationDateTopConstraint = null;
			}

			if (facilityAssociatedIcon != null) {
				facilityAssociatedIcon.Dispose ();
				facilityAssociatedIcon = null;
			}

			if (facilityAssociatedTextView != null) {
				facilityAssociatedTextView.Dispose ();
				facilityAssociatedTextView = null;
			}

			if (facilityTextFieldHeightConstraint != null) {
				facilityTextFieldHeightConstraint.Dispose ();
				facilityTextFieldHeightConstraint = null;
			}

			if (insurancePolicyNameHeaderLabel != null) {
				insurancePolicyNameHeaderLabel.Dispose ();
				insurancePolicyNameHeaderLabel = null;
			}

			if (insurancePolicyNameIcon != null) {
				insurancePolicyNameIcon.Dispose ();
				insurancePolicyNameIcon = null;
			}

			if (insurancePolicyNameTextView != null) {
				insurancePolicyNameTextView.Dispose ();
				insurancePolicyNameTextView = null;
			}

			if (insurancePolicyNameTextViewHeightConstraint != null) {
				insurancePolicyNameTextViewHeightConstraint.Dispose ();
				insurancePolicyNameTextViewHeightConstraint = null;
			}

			if (insurancePolicyNameTopConstraint != null) {
				insurancePolicyNameTopConstraint.Dispose ();
				insurancePolicyNameTopConstraint = null;
			}

			if (insurancePolicyNumberIcon != null) {
				insurancePolicyNumberIcon.Dispose ();
				insurancePolicyNumberIcon = null;
			}

			if (insurancePolicyNumberLabel != null) {
				insurancePolicyNumberLabel.Dispose ();
				insurancePolicyNumberLabel = null;
			}

			if (insurancePolicyNumberTextView != null) {
				insurancePolicyNumberTextView.Dispose ();
				insurancePolicyNumberTextView = null;
			}

			if (insurancePolicyNumberTextViewHeightConstraint != null) {
				insurancePolicyNumberTextViewHeightConstraint.Dispose ();
				insurancePolicyNumberTextViewHeightConstraint = null;
			}

			if (insurancePolicyNumberTopConstraint != null) {
				insurancePolicyNumberTopConstraint.Dispose ();
				insurancePolicyNumberTopConstraint = null;
			}

			if (LocationTextField != null) {
				LocationTextField.Dispose ();
				LocationTextField = null;
			}

			if (MyCardView != null) {
				MyCardView.Dispose ();
				MyCardView = null;
			}

			if (MyProfileImage != null) {
				MyProfileImage.Dispose ();
				MyProfileImage = null;
			}

			if (NameTextField != null) {
				NameTextField.Dispose ();
				NameTextField = null;
			}

			if (NotesButton != null) {
				NotesButton.Dispose ();
				NotesButton = null;
			}

			if (PhoneNumberTextField != null) {
				PhoneNumberTextField.Dispose ();
				PhoneNumberTextField = null;
			}

			if (Toolbar != null) {
				Toolbar.Dispose ();
				Toolbar = null;
			}

			if (TypeTextField != null) {
				TypeTextField.Dispose ();
				TypeTextField = null;
			}
		}
	}
}
