using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.Views
{
    partial class AddMediaView
    {
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIView cropImageIconView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIImageView mainMediaImageView { get; set; }

        [Action("CameraButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void CameraButton_TouchedUp(UIKit.UIButton sender);

        [Action("CloseButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void CloseButton_TouchedUp(UIKit.UIButton sender);

        [Action("GalleryButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void GalleryButton_TouchedUp(UIKit.UIButton sender);
    }
}
