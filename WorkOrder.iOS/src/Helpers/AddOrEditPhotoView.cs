/*
 * Shows one picked image inside a given container, replacing whatever the container held.
 * AddNewView clears the container, then adds a canvas and a border view over its bounds and places
 * a VendorImageView for the image in the canvas. Tapping the image reports it through
 * AddedImageClicked. Tapping the second subview reports the container through
 * RemoveAddedImageClicked, so the caller decides how to clear it.
 */
using System;
using System.IO;
using Foundation;
using SDWebImage;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Services;
using WorkOrder.iOS.Services.File;
using WorkOrder.Service.Messages;
using WorkOrder.Services.Permission;
using WorkOrder.ViewModel.ViewModels;

namespace WorkOrder.iOS.Helpers
{
    public static class AddOrEditPhotoView
    {
        public static void AddNewView(EventHandler<UIImage> AddedImageClicked, EventHandler<UIView> RemoveAddedImageClicked, UIImage imageToAdd, UIView containerView)
        {
            // Every existing subview is removed first, so calling again swaps the image instead of
            // stacking a second one.
            foreach (var subView in containerView.Subviews)
            {
                subView.RemoveFromSuperview();
            }
            UIView canvasView = new UIView(containerView.Bounds);
            containerView.AddSubview(canvasView);

            // Added after the canvas, so the border view lies above it in the container.
            DStarProtectorBorderView dStarProtectorView = new DStarProtectorBorderView(containerView.Bounds);
            containerView.AddSubview(dStarProtectorView);


            var UserImageView = VendorImageView.Create(20, 20, RemoveAddedImageClicked, containerView, imageToAdd);

            canvasView.AddSubview(UserImageView);
            UserImageView.UserInteractionEnabled = true;



            var sharedExpenceReceiptsView = UserImageView.Subviews[0];
            sharedExpenceReceiptsView.Layer.BorderWidth = 1.0f;
            sharedExpenceReceiptsView.Layer.BorderColor = ((UIColor)Helpers.AppConstants.TABLE_BORDER_COLOR_IOS).CGColor;

            UITapGestureRecognizer imageSetTap = new UITapGestureRecognizer(() => AddedImageClicked?.Invoke(sharedExpenceReceiptsView, imageToAdd));
            sharedExpenceReceiptsView.AddGestureRecognizer(imageSetTap);

            // Subviews[1] is taken as the close control; the remove handler gets it as sender and
            // the container as argument.
            var closeImageView = UserImageView.Subviews[1];
            UITapGestureRecognizer closeTap = new UITapGestureRecognizer(() => RemoveAddedImageClicked?.Invoke(closeImageView, containerView));
            closeImageView.AddGestureRecognizer(closeTap);
        }

        public static void AddDefaultView()
        {

        }
    }
}
