// Stands in for Xamarin.iOS's CoreGraphics: points, sizes, rectangles, colours and images as plain values.
using System;

namespace CoreGraphics
{
    public struct CGPoint
    {
        public nfloat X { get; set; }
        public nfloat Y { get; set; }

        public CGPoint(nfloat x, nfloat y)
        {
            X = x;
            Y = y;
        }

        public CGPoint(double x, double y)
        {
            X = (nfloat)x;
            Y = (nfloat)y;
        }

        public static readonly CGPoint Empty = new CGPoint(0, 0);

        public override string ToString() => "{" + X + ", " + Y + "}";
    }

    public struct CGSize
    {
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }

        public CGSize(nfloat width, nfloat height)
        {
            Width = width;
            Height = height;
        }

        public CGSize(double width, double height)
        {
            Width = (nfloat)width;
            Height = (nfloat)height;
        }

        public static readonly CGSize Empty = new CGSize(0, 0);

        public override string ToString() => "{" + Width + ", " + Height + "}";
    }

    public struct CGRect
    {
        public CGPoint Location { get; set; }
        public CGSize Size { get; set; }

        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            Location = new CGPoint(x, y);
            Size = new CGSize(width, height);
        }

        public CGRect(double x, double y, double width, double height)
        {
            Location = new CGPoint(x, y);
            Size = new CGSize(width, height);
        }

        public CGRect(CGPoint location, CGSize size)
        {
            Location = location;
            Size = size;
        }

        public static readonly CGRect Empty = new CGRect(0, 0, 0, 0);

        public nfloat X
        {
            get => Location.X;
            set => Location = new CGPoint(value, Location.Y);
        }

        public nfloat Y
        {
            get => Location.Y;
            set => Location = new CGPoint(Location.X, value);
        }

        public nfloat Width
        {
            get => Size.Width;
            set => Size = new CGSize(value, Size.Height);
        }

        public nfloat Height
        {
            get => Size.Height;
            set => Size = new CGSize(Size.Width, value);
        }

        public nfloat Left => X;
        public nfloat Top => Y;
        public nfloat Right => X + Width;
        public nfloat Bottom => Y + Height;
        public bool IsEmpty => Width == 0 || Height == 0;

        public nfloat GetMidX() => X + Width / 2;
        public nfloat GetMidY() => Y + Height / 2;

        public bool Contains(CGPoint point) => point.X >= X && point.X < Right && point.Y >= Y && point.Y < Bottom;

        public override string ToString() => "{" + Location + ", " + Size + "}";
    }

    public class CGColor : IDisposable
    {
        public nfloat Red { get; }
        public nfloat Green { get; }
        public nfloat Blue { get; }
        public nfloat Alpha { get; }

        public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public CGColor(nfloat red, nfloat green, nfloat blue) : this(red, green, blue, 1)
        {
        }

        /// <summary>
        /// Disposing frees nothing and the colour stays usable, unlike CoreGraphics, where
        /// disposing releases the native colour.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>Images have no pixels here: a size only.</summary>
    public class CGImage : IDisposable
    {
        public nint Width { get; }
        public nint Height { get; }

        public CGImage(nint width, nint height)
        {
            Width = width;
            Height = height;
        }

        public void Dispose()
        {
        }
    }
}
