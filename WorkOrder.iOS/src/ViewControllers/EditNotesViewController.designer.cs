using Foundation;
using System;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.ViewControllers
{
	[Register ("EditNotesViewController")]
	partial class EditNotesViewController
	{
		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton BackButton { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel CreatedOnLabel { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel LastModifiedLabel { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UITextView NoteTextView { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton SaveButton { get; set; }

		[Action ("BackButton_TouchUpInside:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void BackButton_TouchUpInside (UIKit.UIButton sender);

		[Action ("SaveButton_TouchUpInside:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void SaveButton_TouchUpInside (UIKit.UIButton sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (BackButton != null) {
				BackButton.Dispose ();
				BackButton = null;
			}

			if (CreatedOnLabel != null) {
				CreatedOnLabel.Dispose ();
				CreatedOnLabel = null;
			}

			if (LastModifiedLabel != null) {
				LastModifiedLabel.Dispose ();
				LastModifiedLabel = null;
			}

			if (NoteTextView != null) {
				NoteTextView.Dispose ();
				NoteTextView = null;
			}

			if (SaveButton != null) {
				SaveButton.Dispose ();
				SaveButton = null;
			}
		}
	}
}
