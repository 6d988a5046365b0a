/*
 * Builds one tappable attachment tile. It creates an AttachmentView for the url, borders the
 * AttachmentView's first subview and places it in a padded canvas. That canvas sits inside a
 * full-width outer view, which is returned for the caller to add.
 */
using System;
using Foundation;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Services;
using WorkOrder.iOS.Services.File;
using WorkOrder.Service.Messages;
using WorkOrder.Services.Permission;
using WorkOrder.ViewModel.ViewModels;

namespace WorkOrder.iOS.Helpers
{
    public static class AddAttachmentView
    {
        public static UIView AddNewView(EventHandler<string> attachmentTouchUpInside, string url)
        {
            // Width leaves 5 points on each side of the screen; height is the adjusted minimum
            // attachment length plus 10, and the outer view adds 20.
            UIView canvasView = new UIView(new CoreGraphics.CGRect(0, 0 , UIScreen.MainScreen.Bounds.Width - (5 * 2), ViewHelper.AdjustH(AppConstants.Attachment_Min_Length+10)));

            var attachment = DStarProtector.Models.AttachmentView.Create(10, 2, url);
            canvasView.AddSubview(attachment);
            attachment.UserInteractionEnabled = true;

            var sharedExpenceReceiptsView = attachment.Subviews[0];
            sharedExpenceReceiptsView.Layer.BorderWidth = 1.0f;
            sharedExpenceReceiptsView.Layer.BorderColor = ((UIColor)Helpers.AppConstants.TABLE_BORDER_COLOR_IOS).CGColor;

            // The tap is caught anywhere on the canvas and reports the bordered subview as sender,
            // with the url as argument; a null handler is skipped.
            UITapGestureRecognizer imageSetTap = new UITapGestureRecognizer(() => attachmentTouchUpInside?.Invoke(sharedExpenceReceiptsView, url));
            canvasView.AddGestureRecognizer(imageSetTap);
            UIView outerCanvasView = new UIView(new CoreGraphics.CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, ViewHelper.AdjustH(AppConstants.Attachment_Min_Length+20)));
            outerCanvasView.AddSubview(canvasView);
            return outerCanvasView;
        }

        public static void AddDefaultView()
        {

        }
    }
}
