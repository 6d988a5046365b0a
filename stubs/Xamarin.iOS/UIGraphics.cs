// Stands in for Xamarin.iOS's UIKit values: colours, fonts, images (blank: a name and a size, or the bytes of a file
// picked on this machine), paths, the screen, the device, edge insets, keyboard notifications, string attributes.
using System;
using System.IO;
using System.IO.Compression;
using CoreGraphics;
using Foundation;
using iOSDevice;

namespace UIKit
{
    public class UIColor : NSObject
    {
        internal nfloat R { get; }
        internal nfloat G { get; }
        internal nfloat B { get; }
        public nfloat Alpha { get; }
        internal string Name { get; set; }

        public UIColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            R = red;
            G = green;
            B = blue;
            Alpha = alpha;
        }

        /// <summary>
        /// The pattern image is ignored: the colour is opaque white named "pattern", unlike UIKit,
        /// where it tiles the image.
        /// </summary>
        public UIColor(UIImage patternImage) : this(1, 1, 1, 1)
        {
            Name = "pattern";
        }

        static UIColor Named(string name, double red, double green, double blue, double alpha = 1)
        {
            return new UIColor((nfloat)red, (nfloat)green, (nfloat)blue, (nfloat)alpha) { Name = name };
        }

        public static UIColor FromRGB(nfloat red, nfloat green, nfloat blue) => new UIColor(red, green, blue, 1);
        public static UIColor FromRGB(int red, int green, int blue) => new UIColor((nfloat)(red / 255.0), (nfloat)(green / 255.0), (nfloat)(blue / 255.0), 1);
        public static UIColor FromRGB(byte red, byte green, byte blue) => FromRGB((int)red, (int)green, (int)blue);
        public static UIColor FromRGBA(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new UIColor(red, green, blue, alpha);
        public static UIColor FromRGBA(int red, int green, int blue, int alpha) => new UIColor((nfloat)(red / 255.0), (nfloat)(green / 255.0), (nfloat)(blue / 255.0), (nfloat)(alpha / 255.0));
        public static UIColor FromRGBA(byte red, byte green, byte blue, byte alpha) => FromRGBA((int)red, (int)green, (int)blue, (int)alpha);

        public static UIColor Clear => Named("clear", 0, 0, 0, 0);
        public static UIColor White => Named("white", 1, 1, 1);
        public static UIColor Black => Named("black", 0, 0, 0);
        public static UIColor Gray => Named("gray", 0.5, 0.5, 0.5);
        public static UIColor LightGray => Named("lightGray", 2 / 3.0, 2 / 3.0, 2 / 3.0);
        public static UIColor Red => Named("red", 1, 0, 0);
        public static UIColor Blue => Named("blue", 0, 0, 1);

        public UIColor ColorWithAlpha(nfloat alpha) => new UIColor(R, G, B, alpha);
        public CGColor CGColor => new CGColor(R, G, B, Alpha);

        /// <summary>
        /// This sets no fill colour, unlike UIKit, where it sets the fill colour for later drawing.
        /// </summary>
        public void SetFill()
        {
        }

        public override bool Equals(object other) => other is UIColor color && color.R == R && color.G == G && color.B == B && color.Alpha == Alpha;
        public override int GetHashCode() => ToString().GetHashCode();

        public override string Description => Name ?? string.Format("#{0:X2}{1:X2}{2:X2}{3}", (int)Math.Round(R * 255.0), (int)Math.Round(G * 255.0), (int)Math.Round(B * 255.0), Alpha < 1 ? string.Format("{0:X2}", (int)Math.Round(Alpha * 255.0)) : string.Empty);
    }

    public class UIFont : NSObject
    {
        UIFont(string name, nfloat size)
        {
            Name = name;
            PointSize = size;
        }

        public string Name { get; }
        public nfloat PointSize { get; }

        public static UIFont FromName(string name, nfloat size) => new UIFont(name, size);
        public static UIFont SystemFontOfSize(nfloat size) => new UIFont(".SFUI-Regular", size);
        public static UIFont SystemFontOfSize(nfloat size, UIFontWeight weight) => new UIFont(".SFUI-" + weight, size);
        public static UIFont BoldSystemFontOfSize(nfloat size) => new UIFont(".SFUI-Bold", size);
        public static nfloat SystemFontSize => 14;
        public static UIFont PreferredBody => new UIFont(".SFUI-Regular", 17);
        public static UIFont PreferredHeadline => new UIFont(".SFUI-Semibold", 17);

        public override string Description => Name + " " + PointSize;
    }

    /// <summary>Text is measured, not drawn: half the point size a character, lines wrapped at the width.</summary>
    static class TextMeasure
    {
        public static CGRect Bounds(string text, UIFont font, nfloat width)
        {
            double size = font?.PointSize ?? 17;
            double characterWidth = size / 2;
            double lineWidth = (text ?? string.Empty).Length * characterWidth;
            double lines = width > 0 && width < nfloat.MaxValue ? Math.Max(1, Math.Ceiling(lineWidth / width)) : 1;
            double boxWidth = width > 0 && width < nfloat.MaxValue ? Math.Min(lineWidth, width) : lineWidth;
            return new CGRect(0, 0, boxWidth, lines * size * 1.2);
        }
    }

    /// <summary>Images have no pixels: a name (bundle images), a file path (picked images) and a size.</summary>
    public class UIImage : NSObject
    {
        byte[] bytes;

        public UIImage()
        {
            Size = new CGSize(1, 1);
        }

        /// <summary>
        /// Size stays 1 by 1 even when the file is read, unlike UIKit, where the size comes from
        /// the decoded image.
        /// </summary>
        public UIImage(string filename) : this()
        {
            LoadFile(filename);
        }

        public UIImage(CGImage image) : this()
        {
            Size = new CGSize((nfloat)(long)image.Width, (nfloat)(long)image.Height);
        }

        public UIImage(NSData data) : this()
        {
            bytes = data?.ToArray();
            Name = "data";
        }

        public string Name { get; internal set; }
        public string FilePath { get; private set; }
        public CGSize Size { get; internal set; }
        public CGImage CGImage => new CGImage((nint)(double)Size.Width, (nint)(double)Size.Height);
        public string AccessibilityIdentifier { get; set; }

        void LoadFile(string filename)
        {
            Name = Path.GetFileName(filename);
            if (File.Exists(filename))
            {
                FilePath = filename;
                bytes = File.ReadAllBytes(filename);
            }
        }

        /// <summary>No image ships with the app: every bundle image is a blank of that name.</summary>
        public static UIImage FromBundle(string name) => new UIImage { Name = name };

        public static UIImage FromFile(string filename)
        {
            var image = new UIImage();
            image.LoadFile(filename);
            return image;
        }

        internal UIImage Copy(CGSize size) => new UIImage { Name = Name, FilePath = FilePath, bytes = bytes, Size = size, AccessibilityIdentifier = AccessibilityIdentifier };
        /// <summary>
        /// The bytes are shared as they are, so AsJPEG still yields the unscaled file, unlike
        /// UIKit, which redraws at the new size.
        /// </summary>
        public UIImage Scale(CGSize newSize) => Copy(newSize);

        /// <summary>
        /// Nothing is drawn here, unlike UIKit, which draws the image into the current context.
        /// </summary>
        public void Draw(CGRect rect)
        {
        }

        public void Draw(CGPoint point)
        {
        }

        /// <summary>The photo album is a folder beside the device's data (Phone.DataFolder/Photos).</summary>
        public void SaveToPhotosAlbum(Action<UIImage, NSError> status)
        {
            var album = Path.Combine(Phone.DataFolder, "Photos");
            Directory.CreateDirectory(album);
            AsJPEG().Save(Path.Combine(album, Guid.NewGuid().ToString("N") + (bytes == null ? ".png" : Path.GetExtension(FilePath ?? ".jpg"))), true);
            status?.Invoke(this, null);
        }

        /// <summary>The picked file's bytes, else a blank PNG.</summary>
        public NSData AsJPEG() => NSData.FromArray(bytes ?? BlankPng.Create((int)Math.Max(1, (double)Size.Width), (int)Math.Max(1, (double)Size.Height)));
        /// <summary>
        /// The quality argument is ignored and nothing is encoded as JPEG, unlike UIKit.
        /// </summary>
        public NSData AsJPEG(nfloat compressionQuality) => AsJPEG();

        public override string Description => "image " + (Name ?? "blank");
    }

    static class BlankPng
    {
        public static byte[] Create(int width, int height)
        {
            width = Math.Min(width, 64);
            height = Math.Min(height, 64);
            var output = new MemoryStream();
            output.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteBigEndian(header, (uint)width);
            WriteBigEndian(header, (uint)height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            WriteChunk(output, "IHDR", header.ToArray());
            var raw = new byte[(width * 3 + 1) * height];
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = (byte)(i % (width * 3 + 1) == 0 ? 0 : 255);
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(raw);
            }
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        static void WriteBigEndian(Stream stream, uint value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            WriteBigEndian(stream, (uint)data.Length);
            var typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            stream.Write(typeBytes);
            stream.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var value in Concat(typeBytes, data))
            {
                crc ^= value;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteBigEndian(stream, crc ^ 0xFFFFFFFF);
        }

        static byte[] Concat(byte[] first, byte[] second)
        {
            var all = new byte[first.Length + second.Length];
            first.CopyTo(all, 0);
            second.CopyTo(all, first.Length);
            return all;
        }
    }

    /// <summary>Nothing is drawn: filling a rectangle leaves no trace.</summary>
    public static class UIGraphics
    {
        public static void RectFill(CGRect rect)
        {
        }
    }

    public class UIBezierPath : NSObject
    {
        public UIBezierPath()
        {
        }

        public static UIBezierPath FromRect(CGRect rect) => new UIBezierPath { Bounds = rect };

        public CGRect Bounds { get; private set; }
        public bool UsesEvenOddFillRule { get; set; }

        /// <summary>
        /// The appended path is dropped, so Bounds stays that of FromRect, unlike UIKit, where the
        /// bounds grow.
        /// </summary>
        public void AppendPath(UIBezierPath path)
        {
        }

        public void Fill()
        {
        }
    }

    public class UIScreen : NSObject
    {
        public static UIScreen MainScreen { get; } = new UIScreen();

        /// <summary>
        /// The bounds are fixed at 390 by 844 on every device, unlike UIKit, where they depend on
        /// the screen.
        /// </summary>
        public CGRect Bounds => new CGRect(0, 0, 390, 844);
    }

    public class UIDevice : NSObject
    {
        public static UIDevice CurrentDevice { get; } = new UIDevice();

        public UIUserInterfaceIdiom UserInterfaceIdiom => UIUserInterfaceIdiom.Phone;
        public string Model => "iPhone";
        public string Name => "iOSDevice";

        /// <summary>
        /// The device acts as version 16.0: (15, 4) and (16, 0) give true, but (16, 1) gives false.
        /// </summary>
        public bool CheckSystemVersion(int major, int minor) => major < 16 || (major == 16 && minor == 0);
    }

    /// <summary>
    /// This is a class here, so copies share one set of fields, unlike Xamarin.iOS, where
    /// UIEdgeInsets is a struct.
    /// </summary>
    public class UIEdgeInsets
    {
        public nfloat Top;
        public nfloat Left;
        public nfloat Bottom;
        public nfloat Right;

        public UIEdgeInsets()
        {
        }

        public UIEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public static UIEdgeInsets Zero => new UIEdgeInsets();
    }

    public class UIKeyboardEventArgs : EventArgs
    {
        public UIKeyboardEventArgs(NSNotification notification)
        {
            Notification = notification;
        }

        public NSNotification Notification { get; }
    }

    /// <summary>The keyboard is never shown on the console device, so its notifications are not posted.</summary>
    public static class UIKeyboard
    {
        public static NSString WillShowNotification { get; } = new NSString("UIKeyboardWillShowNotification");
        public static NSString WillHideNotification { get; } = new NSString("UIKeyboardWillHideNotification");

        /// <summary>
        /// Each notification gives the same fixed duration and frames here, unlike UIKit, which
        /// reads them from the notification.
        /// </summary>
        public static double AnimationDurationFromNotification(NSNotification notification) => 0.25;
        public static nint AnimationCurveFromNotification(NSNotification notification) => (nint)(long)UIViewAnimationCurve.EaseInOut;
        public static CGRect FrameEndFromNotification(NSNotification notification) => new CGRect(0, 844 - 336, 390, 336);
        public static CGRect FrameBeginFromNotification(NSNotification notification) => new CGRect(0, 844, 390, 336);

        public static class Notifications
        {
            public static NSObject ObserveWillShow(EventHandler<UIKeyboardEventArgs> handler) => NSNotificationCenter.DefaultCenter.AddObserver(WillShowNotification, notification => handler(null, new UIKeyboardEventArgs(notification)));
            public static NSObject ObserveWillHide(EventHandler<UIKeyboardEventArgs> handler) => NSNotificationCenter.DefaultCenter.AddObserver(WillHideNotification, notification => handler(null, new UIKeyboardEventArgs(notification)));
        }
    }

    public class UIStringAttributes : NSObject
    {
        public UIFont Font { get; set; }
        public UIColor ForegroundColor { get; set; }
        public UIColor BackgroundColor { get; set; }
        /// <summary>
        /// The dictionary is always empty, whatever Font or colours are set, unlike UIKit.
        /// </summary>
        public NSDictionary Dictionary => new NSDictionary();
    }
}
