namespace WorkOrder.iOS.Views
{
	using System;
	using Foundation;
	using UIKit;
	using System.CodeDom.Compiler;

	[Register ("ReportIssueEmailsListView")]
	partial class ReportIssueEmailsListView
	{
		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton closeButton { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UITableView optionsTableView { get; set; }

		[Action ("CloseButton_TouchUpInside:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void CloseButton_TouchUpInside (UIKit.UIButton sender);
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
