/*
 * Draws a crop overlay. Translucent white bands, as thick as CropSize, shade the border of the
 * view, and small white tick marks outline the clear inner area. CropRect reports that inner area
 * in the view's coordinates. The Origin and CropSize setters only store values, and Draw reads
 * them whenever the view is redrawn.
 */
using UIKit;
using CoreGraphics;

namespace WorkOrder.iOS.Views
{
    public class CropperView : UIView
    {
        /// <summary>
        /// Band thickness: the width is used for the left and right bands, and the height for the
        /// top and bottom bands.
        /// </summary>
        CGSize cropSize;

        public CropperView()
        {
        }

        public CropperView(double x, double y, double w, double h)
        {
            base.Frame = new CoreGraphics.CGRect(x, y, w, h);
        }

        public CGPoint Origin
        {
            set
            {
                // Moves the view while keeping its current width and height.
                Frame = new CGRect(value.X, value.Y, Frame.Width, Frame.Height);
            }
        }

        public CGSize CropSize
        {
            set
            {
                cropSize = value;
            }
        }

        /// <summary>
        /// The origin is inset by the crop size and the size shrinks by it on both sides. A 300x400
        /// frame with a 20x30 crop size gives (20, 30, 260, 340).
        /// </summary>
        public CGRect CropRect
        {
            get
            {
                return new CGRect(cropSize.Width, cropSize.Height, Frame.Width - 2 * cropSize.Width, Frame.Height - 2 * cropSize.Height);
            }
        }

        public override void Draw(CGRect rect)
        {
            // For a 300x400 frame with a 20x30 crop size, the bands are top (0,0,300,30), left
            // (0,30,20,370), right (280,30,20,370) and bottom (20,370,280,30).
            var topRect = new CGRect(0, 0, Frame.Width, cropSize.Height);
            var leftRect = new CGRect(0, cropSize.Height, cropSize.Width, Frame.Height - cropSize.Height);
            var rightRect = new CGRect(Frame.Width - cropSize.Width, cropSize.Height, cropSize.Width, Frame.Height - cropSize.Height);
            var bottomRect = new CGRect(cropSize.Width, Frame.Height - cropSize.Height, Frame.Width - cropSize.Width, cropSize.Height);

            topRect.Fill(UIColor.White.ColorWithAlpha(0.6f));
            leftRect.Fill(UIColor.White.ColorWithAlpha(0.6f));
            rightRect.Fill(UIColor.White.ColorWithAlpha(0.6f));
            bottomRect.Fill(UIColor.White.ColorWithAlpha(0.6f));


            // This rect is the unshaded area between the four bands.
            var cropRect = new CGRect(leftRect.Right,
                                     topRect.Bottom,
                                     rightRect.Left - leftRect.Right, bottomRect.Top - topRect.Bottom);

            var p2 = new UIBezierPath();

            var left = cropRect.Left;
            var top = cropRect.Top;
            var right = cropRect.Right;
            var bottom = cropRect.Bottom;
            var midX = cropRect.GetMidX();
            var midY = cropRect.GetMidY();
            // Each mark is a bar 15 points long and 2 thick. The marks on the side midpoints use
            // markLength / 2, which is integer division, so their short leg is 7 points.
            var markLength = 15;
            var size = 2;


            var p1 = new UIBezierPath();
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(left, top, markLength, size)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(left, top, size, markLength)));

            // A negative width or height makes the bar extend left or upward from the right or
            // bottom edge, so every mark stays inside the clear area.
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(right, top, -markLength, size)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(right, top, -size, markLength)));

            p1.AppendPath(UIBezierPath.FromRect(new CGRect(left, bottom, markLength, -size)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(left, bottom, size, -markLength)));

            p1.AppendPath(UIBezierPath.FromRect(new CGRect(right, bottom, -markLength, -size)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(right, bottom, -size, -markLength)));

            p1.AppendPath(UIBezierPath.FromRect(new CGRect(midX, top, size, markLength)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(midX - markLength / 2, top, markLength, size)));

            p1.AppendPath(UIBezierPath.FromRect(new CGRect(midX, bottom, size, -markLength)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(midX - markLength / 2, bottom, markLength, -size)));

            p1.AppendPath(UIBezierPath.FromRect(new CGRect(left, midY, markLength, size)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(left, midY, size, markLength / 2)));

            p1.AppendPath(UIBezierPath.FromRect(new CGRect(right, midY, -markLength, size)));
            p1.AppendPath(UIBezierPath.FromRect(new CGRect(right, midY, -size, markLength / 2)));

            p2.AppendPath(p1);
            // With the even-odd rule, the 2x2 square where each pair of bars overlaps is covered
            // twice and is left unfilled.
            p2.UsesEvenOddFillRule = true;
            UIColor.White.SetFill();
            p2.Fill();

        }


    }
}
