using System;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Controls
{
    /// <summary>
    /// A rounded panel with a shadow, laid over an underlay colour.
    /// </summary>
    [Register("CardView")]
    public class CardView : UIView
    {
        public CardView(IntPtr handle) : base(handle)
        {
            Layer.CornerRadius = 5;
            Layer.ShadowOpacity = 0.2f;
        }

        public CardView() : this(IntPtr.Zero)
        {
        }

        public UIColor UnderlayColor
        {
            get { return BackgroundColor; }
            set { BackgroundColor = value; }
        }
    }
}
