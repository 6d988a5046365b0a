namespace WorkOrder.iOS.Views
{
    using System;
    using Foundation;
    using global::WorkOrder.iOS.Controls;
    using UIKit;

    [Register ("AddEditSubtaskPopUpView")]
    partial class AddEditSubtaskPopUpView
    {
        [Outlet]
        UIKit.UIButton addEditSubtaskButton { get; set; }

        [Outlet]
        UIKit.UILabel addEditSubtaskTitleLabel { get; set; }

        [Outlet]
        UIKit.UITextView subtaskDescriptionTextView { get; set; }

        [Outlet]
        UIKit.UILabel subtaskValidationLabel { get; set; }

        [Outlet]
        WorkOrder.iOS.Controls.DropDownTextField unitDropdownTextView { get; set; }

        [Outlet]
        UIKit.UIImageView unitFieldDropdownImage { get; set; }

        [Outlet]
        UIKit.UIImageView unitFieldIconImage { get; set; }

        [Outlet]
        UIKit.UILabel unitValidationErrorLabel { get; set; }

        [Action ("AddEditSubtaskButton_TouchUpInside:")]
        partial void AddEditSubtaskButton_TouchUpInside (Foundation.NSObject sender);

        [Action ("CloseAddEditSubtaskButton_TouchUpInside:")]
        partial void CloseAddEditSubtaskButton_TouchUpInside (Foundation.NSObject sender);
        
        void ReleaseDesignerOutlets ()
        {
        }
    }
}
