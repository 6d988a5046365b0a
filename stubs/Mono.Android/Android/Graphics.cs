// Stands in for Android.Graphics and Android.Graphics.Drawables of Xamarin.Android. Nothing is drawn
// (the device shows text): colours keep their value, a Bitmap keeps the bytes of the image it was
// read from and the size its header gives, and drawing calls change nothing.
using System;
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            Argb = argb;
        }

        public Color(int r, int g, int b) : this(255, r, g, b)
        {
        }

        public Color(int a, int r, int g, int b)
        {
            Argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        int Argb { get; }

        byte A => (byte)(Argb >> 24);

        public static implicit operator int(Color color) => color.Argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static Color Blue => new Color(unchecked((int)0xFF0000FF));

        public static Color Gray => new Color(unchecked((int)0xFF888888));

        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));

        public static Color DarkGray => new Color(unchecked((int)0xFF444444));

        public static Color Transparent => new Color(0);

        /// <summary>#RRGGBB or #AARRGGBB, as Android reads them.</summary>
        public static Color ParseColor(string colorString)
        {
            string hex = colorString.Trim().TrimStart('#');
            // This stub widens a three-digit #RGB and accepts a missing '#' or surrounding spaces,
            // where Android throws for all of these. It also reads no colour names such as "red",
            // which Android accepts.
            if (hex.Length == 3)
            {
                hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
            }
            if (hex.Length == 6)
            {
                hex = "FF" + hex;
            }
            if (hex.Length != 8)
            {
                throw new ArgumentException("Unknown color: " + colorString);
            }
            return new Color(unchecked((int)Convert.ToUInt32(hex, 16)));
        }

        public override string ToString() => A == 255 ? "#" + ((uint)Argb & 0xFFFFFF).ToString("X6") : "#" + ((uint)Argb).ToString("X8");
    }

    /// <summary>The app names it only in a `using static` line.</summary>
    public static class PorterDuff
    {
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(byte[] data, int width, int height)
        {
            Data = data;
            Width = width;
            Height = height;
        }

        public enum Config
        {
            Argb8888,
            Rgb565
        }

        public sealed class CompressFormat
        {
            public static CompressFormat Jpeg { get; } = new CompressFormat();
        }

        /// <summary>The bytes of the image file this bitmap was read from (empty for a new one).</summary>
        internal byte[] Data { get; }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// The new bitmap keeps no pixels and has empty Data, so Compress writes nothing for it.
        /// Android allocates the pixels and encodes them.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(new byte[0], width, height);

        /// <summary>
        /// Always Argb8888 here, even for a bitmap created with Rgb565. Android gives the config
        /// the bitmap was made with.
        /// </summary>
        public Config GetConfig() => Config.Argb8888;

        /// <summary>
        /// x and y are ignored and the result shares the source's bytes with only the new size.
        /// Android cuts out that region.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => new Bitmap(source.Data, width, height);

        /// <summary>A turn of 90 or 270 degrees swaps the width and height.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix matrix, bool filter)
        {
            bool turned = matrix != null && Math.Abs(matrix.Rotation % 180) == 90;
            return new Bitmap(source.Data, turned ? height : width, turned ? width : height);
        }

        public static Bitmap CreateScaledBitmap(Bitmap source, int dstWidth, int dstHeight, bool filter) => new Bitmap(source.Data, dstWidth, dstHeight);

        /// <summary>Writes the image's bytes unchanged: the stand-in has no encoder.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(Data, 0, Data.Length);
            return true;
        }

        /// <summary>Nothing to free: the stand-in keeps no pixels.</summary>
        public void Recycle()
        {
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            byte[] image = new byte[length];
            Array.Copy(data, offset, image, 0, length);
            var (width, height) = ImageSize(image);
            // Only PNG, GIF and JPEG headers are read, so other formats Android decodes, such as
            // WebP or BMP, give null here.
            return width == 0 ? null : new Bitmap(image, width, height);
        }

        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? DecodeByteArray(File.ReadAllBytes(pathName), 0, (int)new FileInfo(pathName).Length) : null;

        /// <summary>The width and height a PNG, GIF or JPEG header gives; (0, 0) for anything else.</summary>
        static (int, int) ImageSize(byte[] image)
        {
            if (image.Length > 24 && image[0] == 0x89 && image[1] == 'P')
            {
                return ((image[16] << 24) | (image[17] << 16) | (image[18] << 8) | image[19], (image[20] << 24) | (image[21] << 16) | (image[22] << 8) | image[23]);
            }
            if (image.Length > 10 && image[0] == 'G' && image[1] == 'I')
            {
                return (image[6] | (image[7] << 8), image[8] | (image[9] << 8));
            }
            int index = 2;
            while (image.Length > 3 && image[0] == 0xFF && image[1] == 0xD8 && index + 9 < image.Length)
            {
                if (image[index] != 0xFF)
                {
                    index++;
                    continue;
                }
                byte marker = image[index + 1];
                int segmentLength = (image[index + 2] << 8) | image[index + 3];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    return ((image[index + 7] << 8) | image[index + 8], (image[index + 5] << 8) | image[index + 6]);
                }
                index += 2 + segmentLength;
            }
            return (0, 0);
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal float Rotation { get; private set; }

        public bool PostRotate(float degrees)
        {
            Rotation += degrees;
            return true;
        }
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp,
            Repeat,
            Mirror
        }
    }

    public class BitmapShader : Shader
    {
        public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY)
        {
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public bool AntiAlias { get; set; }

        public Color Color { get; set; }

        public Shader SetShader(Shader shader) => shader;
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable()
        {
        }

        internal Drawable(int resourceId)
        {
            ResourceId = resourceId;
        }

        /// <summary>The drawable resource this one was loaded from, 0 for one made in code.</summary>
        internal int ResourceId { get; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public void SetCornerRadius(float radius)
        {
        }

        public void SetStroke(int width, int color)
        {
        }
    }
}
