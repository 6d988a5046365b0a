// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer.  If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS
{
	[Register ("WorkOrderEditViewController")]
	partial class WorkOrderEditViewController
	{
		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView assignToFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView assignToFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIView assignToFieldUnderlineView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField assignToTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView categoryFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView categoryFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIView categoryFieldUnderlineView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField CategoryTextFiled { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField descriptionTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel descriptionValidationErrorLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField dueDateTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView facilityFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView facilityFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIView facilityFieldUnderlineView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField facilityTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel facilityValidationErrorLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView followUpAssigneeFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView followUpAssigneeFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView followUpAssigneeInstructionFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UITextView followUpAssigneeInstructionTextView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField followUpAssigneeTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel followUpAssigneeTextViewHeaderLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint followUpAssigneeTextViewHeightConstraint { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView notificationFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint notificationFieldHeightConstraint { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView notificationFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint notificationFieldTopConstraint { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField notificationsTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel photosCountLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel photosLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIStackView photosStackView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint photoStackViewHeightConstraint { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView priorityFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView priorityFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIView priorityFieldUnderlineView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField priorityTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel priorityValidationErrorLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIButton saveButton { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView setAsRecurringFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView setAsRecurringFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIView setAsRecurringFieldUnderlineView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField setAsRecurringTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView statusFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView statusFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIView statusFieldUnderlineView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField statusTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel statusValidationErrorLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField titleTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel titleValidationErrorLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView unitFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView unitFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIView unitFieldUnderlineView { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.DropDownTextField unitTextField { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel unitValidationErrorLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView watchersFieldDropdownImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UIImageView watchersFieldIconImage { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel watchersHeaderLabel { get; set; }


		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UIKit.UILabel watchersLabel { get; set; }


		[Action ("BackButton_TouchedUp:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void BackButton_TouchedUp (UIKit.UIButton sender);

		[Action ("SaveButton_TouchedUp:")]
		[GeneratedCode ("iOS Designer", "1.0")]
		partial void SaveButton_TouchedUp (UIKit.UIButton sender);

		[GeneratedCode ("iOS Designer", "1.0")]
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
