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
        public CGRect Bounds { get; set; }
        public CGRect Frame { get; set; }
        public CALayer SuperLayer { get; private set; }
        public string Name { get; set; }

        public void InsertSublayer(CALayer layer, int index)
        {
            // The layer is not taken out of a former superlayer's list here, unlike Core
            // Animation, which removes it first.
            layer.SuperLayer = this;
            sublayers.Insert(Math.Min(index, sublayers.Count), layer);
        }
    }

    public class CAGradientLayer : CALayer
    {
        public CGColor[] Colors { get; set; }
    }
}

namespace Foundation
{
}
