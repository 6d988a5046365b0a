/*
 * Loads images into ImageView controls through Picasso from web addresses, local files or drawable
 * resources, and resizes or re-encodes images as JPEG bytes. Each Load method first turns on
 * logging for the Picasso instance of the view's context. It then builds one request with a
 * placeholder, an error image and the context as tag. Optional steps are a fixed size, a circular
 * crop via CircleTransform, or skipping Picasso's memory cache. For byte work, Resize reads a file
 * through ImageToBinary and passes the bytes to the halving ResizeImage overload. CircleTransform
 * center-crops a bitmap to a square and paints it as a circle.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Lang;
using Square.Picasso;
using System;
using System.IO;
using Picasso = Square.Picasso.Picasso;
using Uri = Android.Net.Uri;
using File = Java.IO.File;
using Exception = Java.Lang.Exception;
using Math = System.Math;

namespace WorkOrder.Droid.Helpers
{
    public class MediaHelper : Java.Lang.Object, Picasso.IListener
    {
        /// <summary>
        /// Reads the whole file at imagePath into one array sized from the stream length; a missing
        /// file makes the FileStream constructor throw.
        /// </summary>
        public static byte[] ImageToBinary(string imagePath)
        {
            //Pass the file path in string 
            FileStream fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
            var image = new byte[fs.Length];
            fs.Read(image, 0, (int)fs.Length);
            fs.Close();

            return image;
        }

        /// <summary>
        /// Returns JPEG bytes, not the original file format, because the decoded image is
        /// re-encoded by ResizeImage.
        /// </summary>
        public static byte[] Resize(string imagePath, int minDimension)
        {
            var binaryImage = ImageToBinary(imagePath);
            return ResizeImage(binaryImage, minDimension);
        }

        /// <summary>
        /// The path is parsed into an Android Uri before loading; the placeholder shows while
        /// loading and the error drawable replaces it on failure.
        /// </summary>
        public static void LoadOnlineImage(ImageView imageView, string path, int placeholder, int error, int height = 0, int width = 0)
        {
            // Picasso.With returns a shared instance, so this logging flag applies to every
            // request made through it, not only this one.
            Picasso.With(imageView.Context).LoggingEnabled = true;
            // Both dimensions must be positive to resize; if either is zero or negative the image
            // loads at its natural size. Resize takes width first even though the parameters list
            // height first.
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(Uri.Parse(path.ToString()))
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height)
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(Uri.Parse(path.ToString()))
                    .Placeholder(placeholder)
                    .Error(error)
                    .Tag(imageView.Context)
                    .Into(imageView);
        }

        /// <summary>
        /// Passes the raw string to Picasso and adds NoCache and NoStore, so the memory cache is
        /// neither read nor filled and the image is fetched again on every call.
        /// </summary>
        public static void LoadOnlineImageWithMemoryPolicy(ImageView imageView, string path, int placeholder, int error, int height = 0, int width = 0)
        {
            Picasso.With(imageView.Context).LoggingEnabled = true;
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(path)
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(path)
                    .Placeholder(placeholder)
                    .Error(error).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                    .Tag(imageView.Context)
                    .Into(imageView);
        }

        /// <summary>
        /// Same as LoadOnlineImage, but the circular transform runs after any resize, so the
        /// circle's diameter is the smaller resized side.
        /// </summary>
        public static void LoadRoundedOnlineImage(ImageView imageView, string path, int placeholder, int error, int height = 0, int width = 0)
        {
            Picasso.With(imageView.Context).LoggingEnabled = true;
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(Uri.Parse(path.ToString()))
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height).Transform(new CircleTransform())
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(Uri.Parse(path.ToString()))
                    .Placeholder(placeholder)
                    .Error(error)
                    .Transform(new CircleTransform())
                    .Tag(imageView.Context)
                    .Into(imageView);
        }

        /// <summary>
        /// Loads from a local file; the unsized branch uses Fit, which waits until the view is
        /// measured and scales to its bounds. Fit cannot be combined with Resize, so it appears
        /// only there.
        /// </summary>
        public static void LoadOfflineImage(ImageView imageView, string path, int placeholder, int error, int height = 0, int width = 0)
        {
            Picasso.With(imageView.Context).LoggingEnabled = true;
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(new File(path))
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height)
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(new File(path))
                    .Placeholder(placeholder)
                    .Error(error)
                     .Tag(imageView.Context)
                    .Fit()
                    .Into(imageView);
        }

        /// <summary>
        /// File-based load that bypasses the memory cache; unlike LoadOfflineImage, the unsized
        /// branch has no Fit and keeps the natural size.
        /// </summary>
        public static void LoadOfflineImageWithMemoryPolicy(ImageView imageView, string path, int placeholder, int error, int height = 0, int width = 0)
        {
            Picasso.With(imageView.Context).LoggingEnabled = true;
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(new File(path))
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(new File(path))
                    .Placeholder(placeholder)
                    .Error(error).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                     .Tag(imageView.Context)
                    .Into(imageView);
        }

        /// <summary>
        /// With the 200 defaults, a caller that omits the sizes always gets a 200x200 image loaded
        /// without the memory cache.
        /// </summary>
        public static void LoadOfflineThumbnailImageWithMemoryPolicy(ImageView imageView, string path, int placeholder, int error, int height = 200, int width = 200)
        {
            Picasso.With(imageView.Context).LoggingEnabled = true;
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(new File(path))
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(new File(path))
                    .Placeholder(placeholder)
                    .Error(error).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                     .Tag(imageView.Context)
                    .Into(imageView);
        }

        /// <summary>
        /// Web counterpart of the file thumbnail loader, with the same 200x200 defaults and cache
        /// bypass.
        /// </summary>
        public static void LoadOnlineThumbnailImageWithMemoryPolicy(ImageView imageView, string path, int placeholder, int error, int height = 200, int width = 200)
        {
            Picasso.With(imageView.Context).LoggingEnabled = true;
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(path)
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(path)
                    .Placeholder(placeholder)
                    .Error(error).MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                     .Tag(imageView.Context)
                    .Into(imageView);
        }

        /// <summary>
        /// iconId is an Android drawable resource id rather than a path.
        /// </summary>
        public static void LoadResourceImage(ImageView imageView, int iconId, int placeholder, int error, int height = 0, int width = 0)
        {
            Picasso.With(imageView.Context).LoggingEnabled = true;
            if (height > 0 && width > 0)
                Picasso.With(imageView.Context).Load(iconId)
                    .Placeholder(placeholder)
                    .Error(error)
                    .Resize(width, height)
                    .Tag(imageView.Context)
                    .Into(imageView);
            else
                Picasso.With(imageView.Context).Load(iconId)
                    .Placeholder(placeholder)
                    .Error(error)
                    .Tag(imageView.Context)
                    .Into(imageView);
        }

        /// <summary>
        /// Halves both sides until either side falls below minDimension, then re-encodes as JPEG.
        /// Example: 4000x3000 with minDimension 1000 becomes 2000x1500, then 1000x750, and stops
        /// because 750 &lt; 1000. At least one halving always happens, so 800x600 with minDimension
        /// 1000 still becomes 400x300.
        /// </summary>
        public static byte[] ResizeImage(byte[] imageData, int minDimension)
        {
            byte[] resizedImage;
            // DecodeByteArray yields null for data it cannot decode, in which case the Width read
            // below throws.
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

            float originalWidth = originalImage.Width;
            float originalHeight = originalImage.Height;
            // Evaluates to 0.5; each step halves both sides and keeps the aspect ratio.
            float scaleFactorPercent = (float)50 / 100;

            // These starting values are overwritten in both branches below.
            float scaleImageHeight = originalHeight * scaleFactorPercent;
            float scaleImageWidth = originalWidth * scaleFactorPercent;

            // Images under 2 pixels on a side are left at their size, since halving would truncate
            // a side to 0, which CreateScaledBitmap rejects.
            if (originalHeight >= 2 && originalWidth >= 2)
            {
                scaleImageHeight = originalHeight * scaleFactorPercent;
                scaleImageWidth = originalWidth * scaleFactorPercent;

                while (scaleImageHeight >= minDimension && scaleImageWidth >= minDimension)
                {
                    scaleImageHeight *= scaleFactorPercent;
                    scaleImageWidth *= scaleFactorPercent;
                }
            }
            else
            {
                scaleImageHeight = originalHeight;
                scaleImageWidth = originalWidth;
            }

            // Float sizes are truncated to int, and false turns off filtering, so scaling uses
            // nearest-pixel sampling.
            Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, (int)scaleImageWidth, (int)scaleImageHeight, false);

            using (MemoryStream ms = new MemoryStream())
            {
                // Quality 100 is the highest JPEG setting; any transparency in the source is lost
                // because JPEG has no alpha channel.
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                resizedImage = ms.ToArray();
            }

            return resizedImage;
        }

        /// <summary>
        /// Same halving rule as the byte overload but returns a Bitmap without encoding; the input
        /// bitmap is neither recycled nor changed.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap imageData, int minDimension)
        {
            float originalWidth = imageData.Width;
            float originalHeight = imageData.Height;
            float scaleFactorPercent = (float)50 / 100;

            float scaleImageHeight = originalHeight * scaleFactorPercent;
            float scaleImageWidth = originalWidth * scaleFactorPercent;

            if (originalHeight >= 2 && originalWidth >= 2)
            {
                scaleImageHeight = originalHeight * scaleFactorPercent;
                scaleImageWidth = originalWidth * scaleFactorPercent;

                while (scaleImageHeight >= minDimension && scaleImageWidth >= minDimension)
                {
                    scaleImageHeight *= scaleFactorPercent;
                    scaleImageWidth *= scaleFactorPercent;
                }
            }
            else
            {
                scaleImageHeight = originalHeight;
                scaleImageWidth = originalWidth;
            }

            // When the size is unchanged, as in the under-2-pixel branch, Android returns the
            // input bitmap itself rather than a copy.
            return Bitmap.CreateScaledBitmap(imageData, (int)scaleImageWidth, (int)scaleImageHeight, false);
        }

        /// <summary>
        /// Scales to the exact size given, ignoring aspect ratio; fractional sizes are truncated to
        /// whole pixels.
        /// </summary>
        public static byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            // Load the bitmap
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, false); // false = low quality

            using (MemoryStream ms = new MemoryStream())
            {
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Picasso listener failure callback; its body is empty, so failures reported here have no
        /// effect.
        /// </summary>
        public void OnImageLoadFailed(Picasso picasso, Uri uri, Exception exception)
        {
        }
    }

    /// <summary>
    /// Picasso transformation that turns any bitmap into a circular one of diameter equal to its
    /// shorter side.
    /// </summary>
    public class CircleTransform : Java.Lang.Object, ITransformation
    {
        /// <summary>
        /// Picasso appends this key to its cache key, so circular and plain versions of one image
        /// are cached apart.
        /// </summary>
        public string Key
        {
            get { return "circle"; }
        }

        public Bitmap Transform(Bitmap source)
        {
            // Centers a square crop on the longer side: for 300x200, size is 200, x is 50 and y is
            // 0.
            int size = Math.Min(source.Width, source.Height);

            int x = (source.Width - size) / 2;
            int y = (source.Height - size) / 2;

            Bitmap squaredBitmap = Bitmap.CreateBitmap(source, x, y, size, size);
            // CreateBitmap returns the source itself when the crop covers the whole bitmap;
            // Picasso expects a transformation to recycle its source only when it returns a
            // different bitmap.
            if (squaredBitmap != source)
            {
                source.Recycle();
            }

            // The output bitmap is a blank square canvas; only the circle drawn below gets pixels.
            Bitmap bitmap = Bitmap.CreateBitmap(size, size, source.GetConfig());

            Canvas canvas = new Canvas(bitmap);
            Paint paint = new Paint();
            // The shader maps the squared pixels onto the paint, so drawing a circle copies only
            // the pixels inside it; anti-aliasing smooths the edge.
            BitmapShader shader = new BitmapShader(squaredBitmap,
                                                 Shader.TileMode.Clamp, Shader.TileMode.Clamp);
            paint.SetShader(shader);
            paint.AntiAlias = true;

            // Radius and center are both half the side, so the circle is inscribed in the square.
            float r = size / 2f;
            canvas.DrawCircle(r, r, r, paint);

            // The square's pixels now live in the output bitmap; for a square source this also
            // recycles the original.
            squaredBitmap.Recycle();
            return bitmap;
        }
    }
}
