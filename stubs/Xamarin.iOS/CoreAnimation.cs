// Stands in for Xamarin.iOS's CoreAnimation: layers keep their values; nothing is drawn.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
    public class CALayer : NSObject
    {
        readonly List<CALayer> sublayers = new List<CALayer>();

        public nfloat CornerRadius { get; set; }
        public CGColor BorderColor { get; set; }
        public nfloat BorderWidth { get; set; }
        public bool MasksToBounds { get; set; }
        public nfloat ZPosition { get; set; }
        public CGColor BackgroundColor { get; set; }
        public CGColor ShadowColor { get; set; }
        public CGSize ShadowOffset { get; set; }
        public float ShadowOpacity { get; set; }
        public nfloat ShadowRadius { get; set; }
        public CGPath ShadowPath { get; set; }
        public float Opacity { get; set; } = 1;
        public CGRect Bounds { get; set; }
        public CGRect Frame { get; set; }
        public CALayer SuperLayer { get; private set; }
        public CALayer[] Sublayers => sublayers.ToArray();
        public CALayer Mask { get; set; }
        public string Name { get; set; }

        public void AddSublayer(CALayer layer)
        {
            layer.SuperLayer = this;
            sublayers.Add(layer);
        }

        public void InsertSublayer(CALayer layer, int index)
        {
            layer.SuperLayer = this;
            sublayers.Insert(Math.Min(index, sublayers.Count), layer);
        }

        public void RemoveFromSuperLayer()
        {
            SuperLayer?.sublayers.Remove(this);
            SuperLayer = null;
        }

        public void RemoveAllAnimations()
        {
        }
    }

    public class CAGradientLayer : CALayer
    {
        public CGColor[] Colors { get; set; }
        public NSNumber[] Locations { get; set; }
        public CGPoint StartPoint { get; set; }
        public CGPoint EndPoint { get; set; }
    }

    public class CAShapeLayer : CALayer
    {
        public CGPath Path { get; set; }
        public CGColor FillColor { get; set; }
        public CGColor StrokeColor { get; set; }
        public nfloat LineWidth { get; set; }
        public NSString FillRule { get; set; }
    }

    public static class CATransaction
    {
        public static void Begin()
        {
        }

        public static void Commit()
        {
        }

        public static void SetCompletionBlock(Action completion)
        {
            completion?.Invoke();
        }
    }
}

namespace CoreGraphics
{
    public class CGPath : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

namespace Foundation
{
    public class NSNumber : NSObject
    {
        public NSNumber(double value)
        {
            DoubleValue = value;
        }

        public double DoubleValue { get; }
        public int Int32Value => (int)DoubleValue;
        public bool BoolValue => DoubleValue != 0;

        public static NSNumber FromDouble(double value) => new NSNumber(value);
        public static NSNumber FromInt32(int value) => new NSNumber(value);
        public static NSNumber FromBoolean(bool value) => new NSNumber(value ? 1 : 0);
    }
}
