using Android.Graphics;
using Android.Media;

namespace WorkOrder.Droid.Helpers
{
    public static class BitmapHelpers
    {
        /// <summary>
        /// Loads the image file upright: a photo whose EXIF data says it was taken turned is
        /// rotated back.
        /// </summary>
        public static Bitmap RotateBitmap(string imagePath)
        {
            Bitmap bitmap = BitmapFactory.DecodeFile(imagePath);
            ExifInterface exif = new ExifInterface(imagePath);
            int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 1);
            int degrees = orientation == 6 ? 90 : orientation == 3 ? 180 : orientation == 8 ? 270 : 0;
            if (degrees == 0)
            {
                return bitmap;
            }
            Matrix matrix = new Matrix();
            matrix.PostRotate(degrees);
            return Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
        }
    }
}
