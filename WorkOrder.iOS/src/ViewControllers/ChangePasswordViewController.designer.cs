using Foundation;
using System;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.ViewControllers
{
	[Register ("ChangePasswordViewController")]
	partial class ChangePasswordViewController
	{
		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton BackButton { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField ConfirmPasswordTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField CurrentPasswordTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField NewPasswordTextField { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton SaveChangesButton { get; set; }

		[Action ("BackButton_TouchUpInside:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void BackButton_TouchUpInside (UIKit.UIButton sender);

		[Action ("SaveChangesButton_TouchUpInside:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void SaveChangesButton_TouchUpInside (UIKit.UIButton sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (BackButton != null) {
				BackButton.Dispose ();
				BackButton = null;
			}

			if (ConfirmPasswordTextField != null) {
				ConfirmPasswordTextField.Dispose ();
				ConfirmPasswordTextField = null;
			}

			if (CurrentPasswordTextField != null) {
				CurrentPasswordTextField.Dispose ();
				CurrentPasswordTextField = null;
			}

			if (NewPasswordTextField != null) {
				NewPasswordTextField.Dispose ();
				NewPasswordTextField = null;
			}

			if (SaveChangesButton != null) {
				SaveChangesButton.Dispose ();
				SaveChangesButton = null;
			}
		}
	}
}
