/*
 * A photo-picking dialog. The camera and gallery buttons, or cameraAction and photoAction, present
 * a UIImagePickerController from the top view controller, and they do so only when an ImagePicked
 * handler is set. The picker is stored in a field so the finish and cancel handlers can dismiss
 * it. A picked still image is passed through MaxResizeImageBaseWidth(2000), cropped, shown in
 * mainMediaImageView and sent to ImagePicked. If there is no original image, the edited image is
 * used as it is. The dialog itself is only shown and hidden through its Hidden flag.
 */
using System;
using CoreGraphics;
using Foundation;
using WorkOrder.Helpers;
using Plugin.ImageCropper;
using UIKit;

namespace WorkOrder.iOS.Views
{
    [Register("AddMediaView")]
    public partial class AddMediaView : UIView
    {
        /// <summary>
        /// Holds the picker created by the most recent camera or gallery request.
        /// FinishedPickingMedia and CanceledPickingMedia act on this field, so it is overwritten
        /// each time a button is pressed.
        /// </summary>
        UIImagePickerController uIImagePickerController;

        UIImage originalImage;

        /// <summary>
        /// True only while a picked original image is being resized, cropped and handed to
        /// ImagePicked. It is reset to false once that handler returns.
        /// </summary>
        public bool chekImagePick = false;

        public AddMediaView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// The image picked.
        /// </summary>
        public EventHandler<UIImage> ImagePicked { private get; set; }

        public EventHandler CancelButtonTouchUpInside { private get; set; }

        /// <summary>
        /// The photo the dialog shows.
        /// </summary>
        public UIView AddedImages => mainMediaImageView;

        /// <summary>
        /// Opens the dialog; with an image, shows it as the one added.
        /// </summary>
        public void AddImagesToScrollView(UIImage image = null)
        {
            // With an image, this only updates the dialog's photo and returns early, leaving the
            // dialog's own visibility as it is. Without one, it unhides the dialog and raises it
            // above its sibling views.
            if (image != null)
            {
                mainMediaImageView.Image = image;
                mainMediaImageView.Hidden = false;
                return;
            }
            Hidden = false;
            Superview?.BringSubviewToFront(this);
        }

        /// <summary>
        /// Opens the camera, as the dialog's camera button does.
        /// </summary>
        public void cameraAction()
        {
            // The sender is passed as null because the handler never reads it.
            CameraButton_TouchedUp(null);
        }

        /// <summary>
        /// Opens the photo library, as the dialog's gallery button does.
        /// </summary>
        public void photoAction()
        {
            GalleryButton_TouchedUp(null);
        }

        /// <summary>
        /// Set when the dialog is to close once a photo is taken.
        /// </summary>
        public bool DimissView { get; set; }

        /// <summary>
        /// Only hides the view. The picked image stays in mainMediaImageView until it is replaced.
        /// </summary>
        public void DismissMediaView()
        {
            Hidden = true;
        }

        public AddMediaView()
        {
                
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The crop icon starts hidden every time the view is loaded from its nib.
            cropImageIconView.Hidden = true;

        }

        void CanceledPickingMedia(object sender, EventArgs e)
        {
            Console.WriteLine("CanceledPicking");
            // A cancel only dismisses the picker with animation. ImagePicked is not raised.
            uIImagePickerController.DismissModalViewController(true);
        }

        void FinishedPickingMedia(object sender, UIImagePickerMediaPickedEventArgs e)
        {
            // When only an edited image exists, it is saved to the photo album. A failed save is
            // logged and does not stop the steps below.
            if(e.OriginalImage == null && e.EditedImage != null)
            {
                e.EditedImage.SaveToPhotosAlbum((image, error) =>
                {
                    if(error != null)
                    {
                        Console.WriteLine("Error saving to photos: " + error);
                    }
                });
            }


            // The picker is closed without animation and disposed before the image is processed.
            // The next button press builds a fresh picker.
            uIImagePickerController.DismissModalViewController(false);
            uIImagePickerController.Dispose();

            // check the type of pic 
            if (e.MediaType == "public.image")
            {
                Console.WriteLine("Image was picked");

                originalImage = e.OriginalImage;


                if (originalImage != null)
                {
                    originalImage = e.OriginalImage;
                    chekImagePick = true;
                    originalImage = originalImage.MaxResizeImageBaseWidth(2000);
                    // The new CropperView has no crop size set, so its CropRect is just its own
                    // frame size placed at the origin.
                    var cropperView = new CropperView();
                    CropperAction cropperAction = new CropperAction()
                    {
                        ImageToCrop = originalImage,
                        HolderRect = new CGRect(0, 0, mainMediaImageView.Frame.Width, mainMediaImageView.Frame.Height),
                        CropRect = cropperView.CropRect
                    };

                    var image = CropImageAction.CropImage(cropperAction);
                    mainMediaImageView.Image = image;


                    ImagePicked(this, image);
                    chekImagePick = false;
                }



                // This is the fallback path. When there is no original image, the edited image is
                // shown and sent on without resizing or cropping.
                var savImage = e.EditedImage as UIImage;


                if (savImage != null && originalImage == null)
                {
                    savImage = e.EditedImage;


                    mainMediaImageView.Image = savImage;
                    ImagePicked(this, savImage);

                }
            }

        }

        partial void CameraButton_TouchedUp(UIButton sender)
        {
            if(ImagePicked != null)
            {
                // Both buttons build the picker the same way, with editing off and both handlers
                // attached, and differ only in the source type.
                uIImagePickerController = new UIImagePickerController();
                uIImagePickerController.SourceType = UIImagePickerControllerSourceType.Camera;
                uIImagePickerController.MediaTypes = UIImagePickerController.AvailableMediaTypes(UIImagePickerControllerSourceType.Camera);


                uIImagePickerController.AllowsEditing = false;
                uIImagePickerController.FinishedPickingMedia += FinishedPickingMedia;
                uIImagePickerController.Canceled += CanceledPickingMedia;

                var topController = Helper.GetTopController();
                // A view controller can present only one controller at a time. So if the top
                // controller is already presenting something, the picker is presented from that
                // controller instead.
                if (topController.PresentedViewController == null)
                {
                    topController.PresentViewController(uIImagePickerController, true, null);
                }
                else
                {
                    topController.PresentedViewController.PresentViewController(uIImagePickerController, true, null);
                }


            }

        }

        partial void CloseButton_TouchedUp(UIButton sender)
        {

            // This is invoked without a null check, so CancelButtonTouchUpInside must be set
            // before the close button can be tapped.
            CancelButtonTouchUpInside(this, null);
        }

        partial void GalleryButton_TouchedUp(UIButton sender)
        {
            if (ImagePicked != null)
            {

                uIImagePickerController = new UIImagePickerController();
                uIImagePickerController.SourceType = UIImagePickerControllerSourceType.PhotoLibrary;

                uIImagePickerController.MediaTypes = UIImagePickerController.AvailableMediaTypes(UIImagePickerControllerSourceType.PhotoLibrary);
                uIImagePickerController.AllowsEditing = false;
                uIImagePickerController.FinishedPickingMedia += FinishedPickingMedia;
                uIImagePickerController.Canceled += CanceledPickingMedia;


                var topController = Helper.GetTopController();

                if (topController.PresentedViewController == null)
                {
                    topController.PresentViewController(uIImagePickerController, true, null);
                }
                else
                {
                    topController.PresentedViewController.PresentViewController(uIImagePickerController, true, null);
                }



            }

        }
    }
}
